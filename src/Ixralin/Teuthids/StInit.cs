/*
 * Initial state with only the default TeuthidState behaviour.
 */
namespace Ixralin.Teuthids
{
	public class StInit : TeuthidState
	{
	}
}
