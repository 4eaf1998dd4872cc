using System;
using System.Linq.Expressions;

namespace PELMEDEX.Reflection
{
    /// <summary>
    /// Allows the easy access to the NameOf methods.
    /// </summary>
    public static class Name
    {
        /// <summary>
        /// Gets the property or field name of the supplied member
        /// access expression. Example:
        /// 
        /// string name = Name.Of(() => person.Name); 
        /// </summary>
        /// <typeparam name="TValueType"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <returns>Name of the member.</returns>
        public static string Of<TValueType>(Expression<Func<TValueType>> propertyExpression)
        {
            Guard.ArgumentNotNull(propertyExpression, "propertyExpression");

            // Example: () => person.Name gives "Name".
            var memberExpression = propertyExpression.Body as MemberExpression;

            if (memberExpression == null)
            {
                // A value-type member used where object is expected is wrapped in a Convert node;
                // unwrapping it lets such members through.
                var unaryExpression = propertyExpression.Body as UnaryExpression;
                if (unaryExpression != null)
                {
                    memberExpression = unaryExpression.Operand as MemberExpression;
                }
            }

            if (memberExpression == null)
            {
                throw new ArgumentException("The expression is not a member access expression.");
            }

            return memberExpression.Member.Name;
        }

        /// <summary>
        /// An extension method that automatically infers the target type
        /// from the <paramref name="target"/> parameter.
        /// </summary>
        /// <typeparam name="TValueType"></typeparam>
        /// <typeparam name="TProp"></typeparam>
        /// <param name="target">The instance of the object this extension method is being applied to.</param>
        /// <param name="propertyExpression">A linq expression to a property or method of Type TValueType.</param>
        /// <returns>The name of the property or methods field.</returns>
        public static string NameOf<TValueType, TProp>(this TValueType target,
                                                                  Expression<Func<TValueType, TProp>>
                                                                      propertyExpression)
        {
            // The target is used only for type inference and may be null; unlike Of, conversion
            // nodes are not unwrapped here.
            return NameOf<TValueType>.Property<TProp>(propertyExpression);
        }
    }
}
