/*
 * Declares one callback, OnEditorAwake, taking no arguments and returning nothing.
 */
namespace Ixralin {
	public interface IAwakeEditorListener
	{
        public void OnEditorAwake();
    }
}
