/*
 * Ordered argument list that definitions fill and commands read back in Prepare.
 */
using UnityEngine;

using Ixralin.Utils;

namespace Ixralin.Commands
{
	public class CommandParams : GenericList
	{
	    public CommandParams() {}
    }
}
