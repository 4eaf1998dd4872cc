/*
 * Declares a delegate that takes no arguments and returns a Predicate over T.
 */
using System;

namespace PELMEDEX
{
    public delegate System.Predicate<T> PredicateGenerator<T>();
}
