/*
 * CommandResponse pairs an eResponse answer with a CommandResult, which is a GenericList like
 * CommandParams.
 */
using UnityEngine;

using Ixralin.Utils;

namespace Ixralin.Commands
{
    public class CommandResult : GenericList
    {
        public CommandResult() { }
    }

	public class CommandResponse
	{
		public	eResponse		answer;
		public	CommandResult	result;

		public	CommandResponse(eResponse _answer, CommandResult _result)
		{
			answer	= _answer;
			result	= _result;
		}
	}
}
