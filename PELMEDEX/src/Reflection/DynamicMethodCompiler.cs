/*
 * Builds delegates from runtime-emitted IL that construct objects or read and write instance
 * properties, with every argument and result passed as object. Each public builder checks its
 * reflection input, creates a DynamicMethod whose owner is the member's declaring type, so the IL
 * can reach non-public members of that type, emits the IL and returns it as an Instantiator,
 * Getter or Setter delegate. A shared atomic counter gives every dynamic method a distinct name.
 * The delegates are built once and can be kept and called many times.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
namespace PELMEDEX.Reflection
{
    public static class DynamicMethodCompiler
    {
        /// <summary>
        /// Last number handed out by GetNextId; it is shared by all builders and only changed
        /// through Interlocked, so names stay distinct across threads.
        /// </summary>
        private static long g_LastID;

        public static Instantiator NewInstantiator<T>() where T : class
        {
            return NewInstantiator(typeof(T));
        }

        public static Instantiator NewInstantiator(Type type)
        {
            Guard.ArgumentNotNull(type, "type");
            // GetConstructor(Type.EmptyTypes) finds only a public parameterless constructor; when
            // none exists it yields null, which the next overload checks with Guard.
            return NewInstantiator(type.GetConstructor(Type.EmptyTypes));
        }

        public static Instantiator NewInstantiator(ConstructorInfo constructorInfo)
        {
            Guard.ArgumentNotNull(constructorInfo, "constructorInfo");
            // A static constructor is a type initializer and cannot be the target of Newobj, so it
            // is rejected here.
            if (constructorInfo.IsStatic)
                throw new ArgumentException("Type initializers are not supported.", "constructorInfo");
            // The emitted method takes the argument array as its single parameter and returns the
            // new object as object.
            DynamicMethod dm = new DynamicMethod("Instantiator" + GetNextId().ToString(), typeof(object),
                                                 new Type[] { typeof(object[]) }, constructorInfo.DeclaringType);
            ILGenerator il = dm.GetILGenerator();
            Label constructorInvoke = il.DefineLabel();
            Label parameterError = il.DefineLabel();

            // Validate parameters
            Type[] parameterTypes = GetParameterTypes(constructorInfo);
            int parameterCount = parameterTypes.Length;
            // With no constructor parameters, a null array or an empty one jumps straight to
            // construction; a non-empty array falls through into the error block that follows,
            // e.g. passing new object[] { 1 } throws "Wrong parameter count. Expected: 0".
            if (parameterCount == 0)
            {
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Brfalse_S, constructorInvoke);
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldlen);
                il.Emit(OpCodes.Conv_I);
                il.Emit(OpCodes.Brfalse_S, constructorInvoke);
            }
            else
            {
                // A null array or a length different from the constructor's count goes to the
                // error block: for a constructor (int, string), new object[] { 1 } has length 1, 1
                // != 2, so TargetParameterCountException with "Expected: 2" is thrown.
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Brfalse_S, parameterError);
                il.Emit (OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldlen);
                il.Emit(OpCodes.Conv_I4);
                il.Emit(OpCodes.Ldc_I4, parameterCount);
                il.Emit(OpCodes.Bne_Un, parameterError);

                // Load each parameter
                for (int index = 0; index < parameterCount; index++)
                {
                    // Elements are pushed in index order, so they become the constructor arguments
                    // in declaration order; Unbox_Any converts boxed values to the value-type
                    // parameter and Castclass checks reference types, throwing on a mismatched
                    // element.
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldc_I4, index);
                    il.Emit(OpCodes.Ldelem_Ref);
                    Type parameterType = parameterTypes[index];
                    if (parameterType.IsValueType)
                        il.Emit(OpCodes.Unbox_Any, parameterType);
                    else
                        il.Emit(OpCodes.Castclass, parameterType);
                }
                // Skips the error block, which sits between the argument loading and the
                // constructor call.
                il.Emit(OpCodes.Br, constructorInvoke);
            }

            // Error handling
            il.MarkLabel(parameterError);
            // The expected count is formatted now and stored in the IL as a constant string.
            il.Emit(OpCodes.Ldstr, string.Format("Wrong parameter count. Expected: {0}", parameterCount));
            il.Emit(OpCodes.Newobj,
                    typeof(TargetParameterCountException).GetConstructor(new Type[] { typeof(string) }));
            il.Emit(OpCodes.Throw);

            // Invoke constructor
            il.MarkLabel(constructorInvoke);
            // Newobj consumes all arguments pushed above and leaves the new instance as the return
            // value.
            il.Emit(OpCodes.Newobj, constructorInfo);
            il.Emit(OpCodes.Ret);
            return (Instantiator) dm.CreateDelegate(typeof (Instantiator));
        }

        public static Getter NewGetter(PropertyInfo propertyInfo)
        {
            Guard.ArgumentNotNull(propertyInfo, "propertyInfo");
            // Passing true also returns non-public getters, which the owner-type DynamicMethod is
            // allowed to call.
            MethodInfo getMethod = propertyInfo.GetGetMethod(true);
            if (getMethod == null)
                throw new ArgumentException("property does not support a getter.", "propertyInfo");
            if (getMethod.IsStatic)
                throw new ArgumentException("static properties are not supported.", "propertyInfo");
            DynamicMethod dm = new DynamicMethod("Getter" + GetNextId(), typeof(object),
                                                 new Type[] { typeof(object)}, propertyInfo.DeclaringType);
            ILGenerator il = dm.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            // Callvirt dispatches virtual getters to the runtime type's override; Call invokes
            // non-virtual ones directly.
            il.Emit(getMethod.IsVirtual ? OpCodes.Callvirt : OpCodes.Call, getMethod);
            Type returnType = getMethod.ReturnType;
            // Value-type results are boxed so they fit the object return type, e.g. an int
            // property comes back as a boxed int.
            if (returnType.IsValueType)
                il.Emit(OpCodes.Box, returnType);
            il.Emit(OpCodes.Ret);
            return (Getter)dm.CreateDelegate(typeof(Getter));
        }

        public static Setter NewSetter(PropertyInfo propertyInfo)
        {
            Guard.ArgumentNotNull(propertyInfo, "propertyInfo");
            MethodInfo setMethod = propertyInfo.GetSetMethod(true);
            if (setMethod == null)
                throw new ArgumentException("property does not support a setter.", "propertyInfo");
            if (setMethod.IsStatic)
                throw new ArgumentException("static properties are not supported.", "propertyInfo");
            DynamicMethod dm = new DynamicMethod("Setter" + GetNextId(), typeof(void),
                                                 new Type[] { typeof(object), typeof(object) }, propertyInfo.DeclaringType);
            ILGenerator il = dm.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            // The setter's single parameter gives the property type; a boxed value-type argument
            // is unboxed to it before the call, so a wrong boxed type throws InvalidCastException.
            Type parameterType = setMethod.GetParameters()[0].ParameterType;
            if (parameterType.IsValueType)
                il.Emit(OpCodes.Unbox_Any, parameterType);
            il.Emit(setMethod.IsVirtual ? OpCodes.Callvirt : OpCodes.Call, setMethod);
            il.Emit(OpCodes.Ret);
            return (Setter)dm.CreateDelegate(typeof(Setter));
        }

        #region Private Functions
        private static Type[] GetParameterTypes(MethodBase method)
        {
            Guard.ArgumentNotNull(method, "method");
            // Maps each ParameterInfo to its type, keeping declaration order, which the
            // argument-loading loop relies on.
            return Array.ConvertAll(method.GetParameters(), delegate(ParameterInfo p) { return p.ParameterType; });
        }

        private static long GetNextId()
        {
            return System.Threading.Interlocked.Increment(ref g_LastID);
        }
        #endregion
    }
}
