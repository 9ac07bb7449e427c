/*
 * Wraps a list of Tiled objects. Type is the runtime type of the first element, or null when the
 * list is empty, and validation always passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.Dungeon.Tiled
{
	public class ObjectCollection : IValidatable
	{
		public Type Type => collection_.FirstOrDefault()?.GetType();
		public bool IsEmpty => collection_.Count == 0 ;
		public IEnumerable<Object> Collection => collection_;

		protected readonly List<Object> collection_ = new List<Object>();

		/// <summary>
		/// Duplicates are allowed, and Remove drops only the first match.
		/// </summary>
		public void Add(Object o) { collection_.Add(o); }
		public void Remove(Object o) { collection_.Remove(o); }
		public void Clear() { collection_.Clear(); }
		public virtual bool Validate(IValidatable.Reference reference = null)
		{
			return true;
		}
	}
}
