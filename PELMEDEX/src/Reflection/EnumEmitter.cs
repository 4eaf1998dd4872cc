/*
 * Creates a new enum type at runtime from a list of objects: each item becomes one member whose
 * name is the ToString of the property named by TextProperty and whose int value comes from the
 * property named by ValueProperty or, when that is unset, from the item's position. Name,
 * Namespace and the two property names are supplied through the constructors or properties before
 * BuildEnum is called. Every BuildEnum call defines a fresh in-memory dynamic assembly and module,
 * so repeated calls yield separate types even with the same name. The result is a boxed default
 * value of the new enum.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace PELMEDEX.Reflection
{
    public class EnumEmitter<T>
    {
        private string m_ValueProperty;
        public string ValueProperty
        {
            get
            {
                return m_ValueProperty;
            }
            set
            {
                m_ValueProperty = value;
            }
        }
        

        private string m_TextProperty;
        public string TextProperty
        {
            get 
            { 
                return m_TextProperty; 
            }
            set
            {
                m_TextProperty = value;
            }
        }

        private string m_Name;
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }


        private string m_Namespace;
        public string Namespace
        {
            get
            {
                return m_Namespace;
            }
            set
            {
                m_Namespace = value;
            }
        }


        /// <summary>
        /// Read only when BuildEnum runs, in the list's enumeration order, which fixes the
        /// positional values.
        /// </summary>
        private IList<T> m_List;

        public EnumEmitter(string name, IList<T> list, string textProperty)
        {
            m_Name = name;
            m_List = list;
            m_TextProperty = textProperty;
        }

        public EnumEmitter(string name, IList<T> list, string textProperty, string valueProperty)
        {
            m_Name = name;
            m_List = list;
            m_TextProperty = textProperty;
            m_ValueProperty = valueProperty;
        }

        public EnumEmitter(string name, string nameSpace, IList<T> list, string textProperty, string valueProperty)
        {
            m_Name = name;
            m_Namespace = nameSpace;
            m_List = list;
            m_TextProperty = textProperty;
            m_ValueProperty = valueProperty;
        }

        public Enum BuildEnum()
        {
            AssemblyName an = new AssemblyName("TempAssembly");
            // AssemblyBuilderAccess.Run keeps the assembly in memory for execution only; it cannot
            // be saved to disk.
            AssemblyBuilder assemblyBuilderRun = Thread.GetDomain().DefineDynamicAssembly(an, AssemblyBuilderAccess.Run);
            ModuleBuilder mb = assemblyBuilderRun.DefineDynamicModule("EnumModule");
            string fullName = Name;
            // With no namespace the enum's full name is just Name; otherwise they are joined with
            // a dot, e.g. "Colors" in "App.Types" gives "App.Types.Colors".
            if (!string.IsNullOrEmpty(Namespace))
            {
                fullName = Namespace + "." + fullName;
            }
            EnumBuilder eb = mb.DefineEnum(fullName, TypeAttributes.Public, typeof(int));
            PropertyInfo textProperty = null;
            PropertyInfo valueProperty = null;
            if (!string.IsNullOrEmpty(TextProperty))
            {
                // GetProperty by name finds only public properties; TextProperty must name one,
                // because every item's text is read without a null check.
                textProperty = typeof(T).GetProperty(TextProperty);
            }
            if (!string.IsNullOrEmpty(ValueProperty))
            {
                valueProperty = typeof(T).GetProperty(ValueProperty);
            }
            int count = 0;
            foreach (T item in m_List)
            {
                // Without ValueProperty the values are 0, 1, 2 by position, e.g. items
                // "Red","Green" give Red=0, Green=1; with it, each value's ToString must parse as
                // an int, such as "5", or int.Parse throws FormatException.
                eb.DefineLiteral(textProperty.GetValue(item, null).ToString(), (valueProperty != null) ? int.Parse(valueProperty.GetValue(item, null).ToString()) : count);
                count++;
            }
            Type myType = eb.CreateType();
            // Activator.CreateInstance on an enum type returns its zero value boxed; the new type
            // itself is reachable through GetType on the result.
            return (Enum)Activator.CreateInstance(myType);
        }
    }
    
}
