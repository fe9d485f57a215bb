/*
 * Advances input, gives its id, checks for cancel; CheckInput returns a bool plus an out success
 * flag.
 */
namespace Ixralin.EscotillaInternal
{
    public interface IMiniGameInput
    {
        public void NextInput();
        public string GetInputId();
        public bool CheckInput(out bool success);
        public bool CheckCancel();
    }
}
