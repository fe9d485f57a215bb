/*
 * Holds a Switch for a scene object and registers with PersistentDataManager while enabled. Its
 * flags are saved and restored as Data tagged with the object's full name. Check compares the
 * stored flags against a required Switch.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin {

  public class SwitchState : MonoBehaviour, IScenePersister
  {
    [SerializeField]
    Switch _state;

    public bool Check(Switch required)
    {
      return _state.CheckRequired(required);
    }

    public void Set(SwitchEnum letter, bool value)
    {
      _state.Set(letter, value);
    }

    protected void OnEnable()
    {
      PersistentDataManager.RegisterScenePersister(this);
    }

    protected void OnDisable()
    {
      PersistentDataManager.UnregisterScenePersister(this);
    }

    Data IScenePersister.DeserializeData(Data data)
    {
      return data.Deserialize<Switch>();
    }

    string IScenePersister.GetDataTag()
    {
      // The full name is the save key, so objects sharing a full name would read and write the
      // same entry.
      return this.GetFullName();
    }

    void IScenePersister.LoadData(Data data)
    {
      _state = data.Cast<Switch>().value;
    }

    /// <summary>
    /// Without saved data, the Switch keeps its serialized inspector value.
    /// </summary>
    void IScenePersister.LoadNoData()
    {

    }

    void IScenePersister.PostLoad()
    {

    }

    Data IScenePersister.SaveData()
    {
      return new Data<Switch>() { value = _state};
    }
  }

}
