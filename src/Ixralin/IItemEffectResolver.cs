/*
 * Resolves an item by category and key with a listener exposing OnResolved, and says whether use
 * consumes it.
 */
namespace Ixralin
{
	public interface IItemEffectListener
	{
		public void OnResolved();
	}

	public interface IItemEffectResolver
	{
		public void Resolve(string item_category, string item_key, IItemEffectListener listener);
		public bool ConsumeWhenUse();
	}
}
