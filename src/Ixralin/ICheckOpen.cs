/*
 * Declares one boolean query reporting whether the implementer is opened.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Ixralin {
	public interface ICheckOpen
	{
		public bool IsOpened();
	}
}
