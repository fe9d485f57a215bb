/*
 * Exposes four read-only float delays around hiding and showing up, plus callbacks for hidden,
 * showing up and shown.
 */
namespace Ixralin
{
	public interface IHidingPlace
	{
		public float PreHideDelay { get; }
		public float PostHideDelay { get; }
		public float PreShowUpDelay { get; }
		public float PostShowUpDelay { get; }

		public void OnHidden();
		public void ShowUp();
		public void OnShown();
	}
}
