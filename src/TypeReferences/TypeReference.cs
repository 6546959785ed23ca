namespace TypeReferences
{
	using System;
	using System.Diagnostics;
	using System.Linq;
	
	using UnityEngine;
	using Debug = UnityEngine.Debug;
	
	// Attribute used to make a string into a type dropdown menu
	public abstract class ClassTypeConstraintAttribute : PropertyAttribute
	{
		/// <summary>
		/// Allow abstract types to be assigned.
		/// </summary>
		private bool _allowAbstract = false;
		/// <summary>
		/// By default, classes are shown in the menu grouped by assembly qualified names. According to your usage of 
		/// namespaces, this can be quite unpleasant and visually cluttered. Enable this property to group the classes by 
		/// the used namespaces instead. Disables support for selecting assemblies that define the class.
		/// </summary>
		private ClassGrouping _grouping = ClassGrouping.ByNamespaceFlat;

		protected ClassTypeConstraintAttribute() { }
		
		public ClassGrouping Grouping
		{
			get { return _grouping; }
			set { _grouping = value; }
		}
		
		public bool AllowAbstract
		{
			get { return _allowAbstract; }
			set { _allowAbstract = value; }
		}
		
		/// <summary>
		/// Checks if the supplied type is something that can be selected.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public virtual bool IsConstraintSatisfied(Type type)
		{
			return AllowAbstract || !type.IsAbstract;
		}
	}

	/// <summary>
	/// Attribute to constrain which classes are valid to select based on the class type it derives from.
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class ClassExtendsAttribute : ClassTypeConstraintAttribute
	{
		public ClassExtendsAttribute()
		{
		}
		public ClassExtendsAttribute(Type baseType)
		{
			this.BaseType = baseType;
		}
		
		public Type BaseType { get; private set; }
		
		public override bool IsConstraintSatisfied(Type type)
		{
			return base.IsConstraintSatisfied(type)
				&& this.BaseType.IsAssignableFrom(type)
					&& !object.ReferenceEquals(type, this.BaseType);
		}
	}
	
	// Attribute to constrain which classes are valid to select based on whether or not they implement the given interface
	[AttributeUsageAttribute(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class ClassImplementsAttribute : ClassTypeConstraintAttribute
	{
		public ClassImplementsAttribute()
		{
		}

		public ClassImplementsAttribute(Type interfaceType)
		{
			this.InterfaceType = interfaceType;
		}

		public Type InterfaceType { get; private set; }
		
		public override bool IsConstraintSatisfied(Type type)
		{
			if (base.IsConstraintSatisfied(type))
			{
				foreach (Type i in type.GetInterfaces())
				{
					if (object.ReferenceEquals(i, this.InterfaceType))
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}
}
