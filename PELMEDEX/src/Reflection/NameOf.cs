using System;
using System.Linq.Expressions;

namespace PELMEDEX.Reflection
{
    public class NameOf<T>
    {
        /// <summary>
        /// Extracts the name of a property by using a lambda expression instead of a string.
        /// </summary>
        /// <typeparam name="TProp"></typeparam>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string Property<TProp>(Expression<Func<T, TProp>> expression)
        {
            // Only a direct member access such as x => x.Name is accepted; a boxing conversion to
            // object produces a UnaryExpression and throws here.
            var memberExpression = expression.Body as MemberExpression;

            if (memberExpression == null)
            {
                throw new ArgumentException("'expression' should be a member expression", "expression");
            }

            // Only the last member is named: x => x.A.B gives "B".
            return memberExpression.Member.Name;
        }
    }
}
