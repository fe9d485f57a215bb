/*
 * Typed wrappers over Unity PlayerPrefs. Each concrete nested class supplies a fixed key, and the
 * Int, String and Float bases read and write that key with the matching PlayerPrefs call. Set
 * stores the value and also copies it into a caller's variable through a ref parameter, so a
 * cached field and the stored pref change together. Three keys are defined: last save slot,
 * current scene and current destination tag.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Text;
using Ixralin;
using UnityEngine.UI;

public abstract class PlayerPrefWrapper
{
    public class LastSaveSlot : Int
    {
        protected override string Key => "last_save_slot";
    }

    public class CurrentScene : String
    {
        protected override string Key => "current_scene";
    }

    public class CurrentDestTag : Int
    {
        protected override string Key => "current_dest_tag";
    }

    /// <summary>
    /// Each concrete wrapper returns its PlayerPrefs key here, and two wrappers with the same key
    /// would share one stored value.
    /// </summary>
    protected abstract string Key { get; }

    /// <summary>
    /// Lets callers tell a key that was never stored from one stored with the type's default value.
    /// </summary>
    public bool IsDefined()
    {
        return PlayerPrefs.HasKey(Key);
    }

    public abstract class Int : PlayerPrefWrapper
    {
        public void Set(int value, ref int dest_var)
        {
            // Set does not call PlayerPrefs.Save, so the value reaches disk only when Unity saves
            // the prefs.
            PlayerPrefs.SetInt(Key, value);
            dest_var = value;
        }

        public int Get()
        {
            // PlayerPrefs returns 0 for a missing key; the String and Float versions likewise
            // return an empty string and 0.
            return PlayerPrefs.GetInt(Key);
        }

        public int Get(int default_value)
        {
            return PlayerPrefs.GetInt(Key, default_value);
        }
    }

    /// <summary>
    /// Inside PlayerPrefWrapper the name String means this nested class, not System.String, while
    /// the string keyword still means System.String.
    /// </summary>
    public abstract class String : PlayerPrefWrapper
    {
        public void Set(string value, ref string dest_var)
        {
            PlayerPrefs.SetString(Key, value);
            dest_var = value;
        }

        public string Get()
        {
            return PlayerPrefs.GetString(Key);
        }

        public string Get(string default_value)
        {
            return PlayerPrefs.GetString(Key, default_value);
        }
    }

    public abstract class Float : PlayerPrefWrapper
    {
        public void Set(float value, ref float dest_var)
        {
            PlayerPrefs.SetFloat(Key, value);
            dest_var = value;
        }

        public float Get()
        {
            return PlayerPrefs.GetFloat(Key);
        }

        public float Get(float default_value)
        {
            return PlayerPrefs.GetFloat(Key, default_value);
        }
    }
}
