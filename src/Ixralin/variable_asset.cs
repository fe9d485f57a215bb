/*
 * Abstract ScriptableObject base that holds one inspector-set value of type T and exposes it
 * read-only through GetValue.
 */
using Ixralin.Utils;
using UnityEngine;


namespace Ixralin {
	public abstract class variable_asset<T> : ScriptableObject
	{
		[SerializeField]
		private T Value;

		public T GetValue() => Value;
	}
}
