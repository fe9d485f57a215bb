/*
 * On each enable, shows one of three objects: the unknown one when the state is not known,
 * otherwise the opened or closed one according to the stored value.
 */
using UnityEngine;

namespace Ixralin
{
	public class MapEscotilla : MonoBehaviour
	{
		[SerializeField] EscotillaData escotilla_data_ = null;

		[SerializeField] GameObject go_opened_ = null;
		[SerializeField] GameObject go_closed_ = null;
		[SerializeField] GameObject go_unknown_ = null;

		private void OnEnable()
		{
			var b_known = escotilla_data_.IsStateKnown();
			var b_opened = escotilla_data_.LoadOpened();

			go_unknown_.SetActive(!b_known);
			go_opened_.SetActive(b_known && b_opened);
			go_closed_.SetActive(b_known && !b_opened);
		}
	}
}
