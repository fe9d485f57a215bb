/*
 * Keeps per-passage state under each passage ID: which traveller IDs wait on the passage, grouped
 * by the scene they were set in, and a motivation level that each frame's update holds in 0..1. A
 * single Instance, built when the class is first used, hooks itself into app init, the per-frame
 * update and save/load. Each frame every passage's motivation grows by its base speed, and every
 * registered speed motivator adds its value to the awake, travellable passages it can motivate.
 * PopTraveller takes a traveller from one passage and also removes that ID from every other
 * passage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gamekit2D;
using UnityEngine;

namespace Ixralin.Passages
{
	public class PassageManager : IStaticPersister
	{
		/// <summary>
		/// Keyed by IPassage.GetPassageID(). Entries are created lazily by SetTravellers,
		/// SetMotivationSpeedBase or a motivation hit, and are reset by Init and LoadData.
		/// </summary>
		Dictionary<string, PassageData> passages_;

		/// <summary>
		/// Per-passage state; each scene's travellers are stored under the zone scene name that was
		/// current when they were set.
		/// </summary>
		class PassageData
		{
			Dictionary<string, List<string>> travellers_by_scene_ = new();

			/// <summary>
			/// AddExtraMotivation keeps this in 0..1; MultiplyMotivation changes it without
			/// clamping, but the next UpdateMotivation clamps it again.
			/// </summary>
			public float motivation_;
			/// <summary>
			/// Motivation gained per second by UpdateMotivation; a negative value drains it toward
			/// 0.
			/// </summary>
			public float motivation_speed_base_;

			public void SetTravellers(IEnumerable<string> travellers)
			{
				var current_scene = SceneController.CurrentZoneScene.name;
				// Replaces only the current scene's list; lists stored for other scenes are kept.
				travellers_by_scene_[current_scene] = travellers.ToList();
			}
			/// <summary>
			/// Flattens all scene lists into one array and adds the separator after each list,
			/// empty ones included, so RestoreTravellers can split it back. Example: {A:[t1,t2],
			/// B:[]} gives [t1, t2, sep, sep].
			/// </summary>
			public string[] GetTravellersWithSceneSeparator(string separator)
			{
				var ret_list = new List<string>();
				
				foreach(var kv in travellers_by_scene_)
				{
					ret_list = ret_list.Concat(kv.Value).ToList();
					ret_list.Add(separator);
				}

				return ret_list.ToArray();
			}
			/// <summary>
			/// Enumerates the same dictionary as GetTravellersWithSceneSeparator, so the i-th scene
			/// here names the i-th separator-terminated group there.
			/// </summary>
			public string[] GetScenes()
			{
				return travellers_by_scene_.Keys.ToArray();
			}
			/// <summary>
			/// Entries are buffered until a separator, which closes the group under
			/// scenes[scene_index]. Tracing [t1, t2, sep, sep] with scenes [A, B] gives A=[t1,t2]
			/// and B=[]. Traveller IDs must differ from the separator, and entries after the last
			/// separator are dropped.
			/// </summary>
			public void RestoreTravellers(string[] scenes, string[] travellers, string scene_separator)
			{
				travellers_by_scene_ = new Dictionary<string, List<string>>();
				int scene_index = 0;
				List<string> travellers_list = new List<string>();

				foreach (var entry in travellers)
				{
					if(entry.Equals(scene_separator))
					{
						// Copied because travellers_list is cleared and reused for the next scene.
						travellers_by_scene_[scenes[scene_index]] = new List<string>(travellers_list);

						travellers_list.Clear();
						scene_index++;
					}
					else
					{
						travellers_list.Add(entry);
					}
				}
			}
			/// <summary>
			/// Returns the first traveller, in dictionary enumeration order, that is stored under a
			/// scene other than the current zone scene; travellers listed for the current scene are
			/// skipped.
			/// </summary>
			public bool GetFirstTravellerID(out string traveller_id)
			{
				var current_scene = SceneController.CurrentZoneScene.name;

				foreach (var kv in travellers_by_scene_)
				{
					if(!kv.Key.Equals(current_scene) && kv.Value.Count > 0)
					{
						traveller_id = kv.Value[0];
						return true;
					}
				}

				traveller_id = null;
				return false;
			}
			public void UpdateMotivation()
			{
				// Example: base 0.2 and deltaTime 0.02 add 0.004, taking 0.5 to 0.504; the result
				// is then clamped to 0..1.
				AddExtraMotivation(motivation_speed_base_ * Time.deltaTime);
			}

			public void AddExtraMotivation(float motivation_value)
			{
				motivation_ += motivation_value;
				motivation_ = Mathf.Clamp(motivation_, 0f, 1f);
			}
			/// <summary>
			/// Removes one occurrence of the ID from each scene list.
			/// </summary>
			public void RemoveTraveller(string traveller_id)
			{
				foreach (var list in travellers_by_scene_.Values)
				{
					list.Remove(traveller_id);
				}
			}
		}

		/// <summary>
		/// Save form of PassageData: traveller_ids is the separator-joined flat list, and
		/// traveller_scenes names its groups in order.
		/// </summary>
		public class SerializedPassage
		{
			public string passage_id;
			public string[] traveller_scenes;
			public string[] traveller_ids;
			public float motivation;
			public float motivation_speed_base;
		}
		public class SerializedData
		{
			public SerializedPassage[] passages;
		}

		/// <summary>
		/// Built on first use of the class; the private constructor registers it for init, update
		/// and persistence.
		/// </summary>
		public static PassageManager Instance = new PassageManager();
		/// <summary>
		/// Motivators reapplied every frame by UpdateExtraMotivations until
		/// CancelExtraMotivationSpeed removes them; setting the same motivator again overwrites its
		/// entry.
		/// </summary>
		Dictionary<IPassageMotivator, PassageSpeedMotivation> extra_motivation_speeds_ = new ();
		/// <summary>
		/// Only passages in this set receive motivator values; SetPassageAwaken and SetPassageSlept
		/// control membership, and the set is not saved.
		/// </summary>
		HashSet<IPassage> awaken_passages_ = new HashSet<IPassage>();

		const string kSceneSeparator = "END_SCENE";

		PassageManager()
		{
			// Runs here so passages_ exists before the first Update, and again on each
			// InitApplication.OnInit, which drops all passage state.
			Init();
			InitApplication.OnInit += Init;
			UpdateCaller.Add(Update);
			PersistentDataManager.RegisterStaticPersister(this);
		}
		~PassageManager()
		{
			InitApplication.OnInit -= Init;
			UpdateCaller.Remove(Update);
			PersistentDataManager.UnregisterStaticPersister(this);
		}

		void Init()
		{
			passages_ = new Dictionary<string, PassageData>();
		}

		/// <summary>
		/// Creates the passage entry if needed, converts the travellers to IDs and stores them
		/// under the current zone scene.
		/// </summary>
		public void SetTravellers(IPassage passage, IEnumerable<ITraveller> travellers)
		{
			PassageData passage_data;
			string passage_id = passage.GetPassageID();
			if (!passages_.TryGetValue(passage_id, out passage_data))
			{
				passage_data = new PassageData();
				passages_.Add(passage_id, passage_data);
			}

			List<string> traveller_ids = new List<string>();

			foreach (var traveller in travellers)
			{
				traveller_ids.Add(traveller.GetTravellerID());
			}
			passage_data.SetTravellers(traveller_ids);
		}

		/// <summary>
		/// Has no effect on a passage that has no entry yet.
		/// </summary>
		public void MultiplyMotivation(IPassage passage, float factor)
		{
			string passage_id = passage.GetPassageID();
			PassageData passage_data;
			if (passages_.TryGetValue(passage_id, out passage_data))
			{
				passage_data.motivation_ *= factor;
			}
		}
		public void SetMotivationSpeedBase(IPassage passage, float speed_base)
		{
			string passage_id = passage.GetPassageID();
			PassageData passage_data;
			if (!passages_.TryGetValue(passage_id, out passage_data))
			{
				passage_data = new PassageData();
				passages_.Add(passage_id, passage_data);
			}
			passage_data.motivation_speed_base_ = speed_base;
		}

		/// <summary>
		/// Returns 0 for an unknown passage and creates no entry.
		/// </summary>
		public float GetMotivation(IPassage passage)
		{
			string passage_id = passage.GetPassageID();
			PassageData passage_data;
			if (passages_.TryGetValue(passage_id, out passage_data))
			{
				return passage_data.motivation_;
			}
			return 0f;
		}
		public void SetPassageAwaken(IPassage passage)
		{
			awaken_passages_.Add(passage);
		}
		public void SetPassageSlept(IPassage passage)
		{
			awaken_passages_.Remove(passage);
		}
		public void SetExtraMotivationSpeed(IPassageMotivator motivator, PassageSpeedMotivation speed_motivation)
		{
			extra_motivation_speeds_[motivator] = speed_motivation;
		}
		/// <summary>
		/// A one-off value, unlike SetExtraMotivationSpeed, which is reapplied every frame.
		/// </summary>
		public void AddExtraMotivation(IPassageMotivator motivator, PassageDirectMotivation motivation)
		{
			AddExtraMotivationInternal(motivator, motivation);
		}

		/// <summary>
		/// Adds motivation.GetValue() to each awake passage that is travellable and accepted by
		/// CanMotivate, and creates the passage's entry on its first hit, so a motivator can raise
		/// a passage that was never configured.
		/// </summary>
		void AddExtraMotivationInternal(IPassageMotivator motivator, PassageMotivation motivation)
		{
			foreach (var passage in awaken_passages_)
			{
				if (passage.IsTravellable() && motivation.CanMotivate(motivator, passage))
				{
					PassageData passage_data;
					if (!passages_.TryGetValue(passage.GetPassageID(), out passage_data))
					{
						passage_data = new PassageData();
						passages_.Add(passage.GetPassageID(), passage_data);
					}

					passage_data.AddExtraMotivation(motivation.GetValue());
				}
			}
		}

		public void CancelExtraMotivationSpeed(IPassageMotivator motivator)
		{
			extra_motivation_speeds_.Remove(motivator);
		}

		/// <summary>
		/// Fails if the passage has no entry or no traveller from another scene. On success the ID
		/// is removed from every passage, so the same traveller cannot be popped from two passages.
		/// </summary>
		public bool PopTraveller(IPassage passage, out string traveller_id)
		{
			PassageData passage_data;
			if( passages_.TryGetValue(passage.GetPassageID(), out passage_data) && passage_data.GetFirstTravellerID(out traveller_id))
			{
				foreach (var kv in passages_)
				{
					kv.Value.RemoveTraveller(traveller_id);
				}
				return true;
			}

			traveller_id = null;
			return false;
		}

		void Update()
		{
			// Base growth is applied before motivator values, and each step clamps on its own.
			UpdateMotivationBase();
			UpdateExtraMotivations();
		}

		void UpdateMotivationBase()
		{
			foreach (var kv in passages_)
			{
				kv.Value.UpdateMotivation();
			}
		}

		void UpdateExtraMotivations()
		{
			foreach (var kv in extra_motivation_speeds_)
			{
				AddExtraMotivationInternal(kv.Key, kv.Value);
			}
		}

		string IStaticPersister.GetDataTag()
		{
			return "PassageManager";
		}

		/// <summary>
		/// Writes each passage's flattened travellers, scene names, motivation and base speed;
		/// awake passages and motivators are not saved.
		/// </summary>
		Data IStaticPersister.SaveData()
		{
			var value = new SerializedData();
			List<SerializedPassage> passages = new List<SerializedPassage>();
			foreach (var kv in passages_)
			{
				var sp = new SerializedPassage
				{
					passage_id = kv.Key,
					traveller_ids = kv.Value.GetTravellersWithSceneSeparator(kSceneSeparator),
					traveller_scenes = kv.Value.GetScenes(),
					motivation = kv.Value.motivation_,
					motivation_speed_base = kv.Value.motivation_speed_base_
				};
				passages.Add(sp);
			}

			value.passages = passages.ToArray();

			return new Data<SerializedData>(value);
		}
		Data IStaticPersister.DeserializeData(Data data)
		{
			return data.Deserialize<SerializedData>();
		}

		void IStaticPersister.LoadData(Data data)
		{
			// Existing entries are discarded, so a passage missing from the save has no entry
			// after loading.
			passages_.Clear();
			foreach (var sp in data.Cast<SerializedData>().value.passages)
			{
				var pd = new PassageData
				{
					motivation_ = sp.motivation,
					motivation_speed_base_ = sp.motivation_speed_base
				};

				pd.RestoreTravellers(sp.traveller_scenes, sp.traveller_ids, kSceneSeparator);

				passages_.Add(sp.passage_id, pd);
			}
		}
	}
}
