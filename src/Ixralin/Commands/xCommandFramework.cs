/*
 * Shared building blocks for commands. These are an adapter that turns a delegate into an
 * ICommandListener, serializable parameter wrappers for inspector components, and a list of typed
 * parameters that survives Unity serialization. A CmdParam holds either a literal value or the
 * name of a variable. Its Get resolves the parameter from one of four sources chosen by its type:
 * the literal, the global variables, a LocalVars object or the running command's Context.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Ixralin.Events;
using Ixralin.Utils;

namespace Ixralin.Commands
{
////////////////////////////////////////////////////////////////////////////////
// CommandListener

public class CommandListener : ICommandListener
{
    /// <summary>
    /// Only one of the two delegates is set, depending on which constructor was used.
    /// </summary>
    UnityAction<CommandAction> m_onFinish;
    UnityAction m_onFinish_simple;

    public CommandListener(UnityAction<CommandAction> _onFinish)
    { m_onFinish = _onFinish; }

    public CommandListener(UnityAction _onFinish)
    { m_onFinish_simple = _onFinish; }

    void ICommandListener.CommandFinished(CommandAction ca)
    {
        // The full delegate takes priority; the simple one runs only when the full one was not
        // given.
        if(m_onFinish == null)
        { m_onFinish_simple.Invoke(); return; }

        m_onFinish.Invoke(ca);
    }
}

////////////////////////////////////////////////////////////////////////////////
// CmdParam

[Serializable]
public class CmdParam<T>
{
    //Description show when command param are editted
    //in cscript editor
    public string description;

    //Value
    public CmdParamType type;
    public T value;
    public string varName;
    public LocalVars localVars;

    /// <summary>
    /// A new parameter is a literal holding the type's default value, for example 0 for
    /// CmdIntParam.
    /// </summary>
    public CmdParam(string _desc)
    {
        value = default(T);
        type = CmdParamType.Value;

        InitDescription(_desc);
    }

    public CmdParam(string _desc, T _val)
    {
        Set(_val);
        InitDescription(_desc);
    }

    private void InitDescription(string _desc)
    {
        description = _desc;
    }

    public void Set(T _val)
    {
        value = _val;
        type = CmdParamType.Value;
    }

    /// <summary>
    /// Builds "  [description: typeName]", taking the type name from TypedObject.GetStringType.
    /// </summary>
    public String GetFullDescription()
    {
        return "  [" + description + ": " + TypedObject.GetStringType(typeof(T)) + "]";
    }

    /// <summary>
    /// Picks the source by type; a type with no case here, such as None, gives default(T).
    /// </summary>
    public virtual T Get(Command.Context _context)    
    {
        T ret;

        switch(type)
        {
            case CmdParamType.Value:
                 return value;
    
            case CmdParamType.GlobalVar:
                ret = GlobalVars.Get<T>(varName);
                return ret;

            case CmdParamType.LocalVar:
                ret = localVars.GetVar<T>(varName);
                return ret;

            case CmdParamType.ContextVar:

                if(_context == null)
                {
                    Debug.LogError("CmdParam::Get: Trying read a local variable without a context!");
                }

                ret = _context.GetVar<T>(varName);
                return ret;
        }

        return default(T);
    }

    /// <summary>
    /// None, or a local or context variable with an empty name, counts as unset. A literal counts
    /// as unset when it is null or when its TypedObject reports no value. Every other case, global
    /// variables included, returns true. For value types such as int the literal is never null, so
    /// a Value param of that kind always counts as set.
    /// </summary>
    public bool HasValue<TV>()
    {
      switch(type)
      {
            case CmdParamType.None:
                return false;

            case CmdParamType.LocalVar:
            case CmdParamType.ContextVar:                
                if(varName == "")
                  return false;
                
            break;
      }

      if(type == CmdParamType.Value)
      {
          if(value == null)
            { return false; }

          if(value.GetType() == typeof(TypedObject))
          {
            TypedObject tobj = (TypedObject) (object) value;
            return tobj.HasValue();
          }
      }

      return true;
    }
}


////////////////////////////////////////////////////////////////////////////////
// CmdListParams

[Serializable]
public class CmdListParams : List<CmdObjectParam>, ISerializationCallbackReceiver
{
    /// <summary>
    /// Parallel lists: entry i of names, types and values together describe element i of this list.
    /// </summary>
    [SerializeField]
    private List<string>    names;

    [SerializeField]
    private List<CmdParamType>  types;

    [SerializeField]
    private List<TypedObject>   values;

    public void OnBeforeSerialize()
    {
        // An empty list nulls all three mirror lists, so no stale entries are saved.
        if(Count == 0)
        {
            names = null;
            types = null;
            values = null;

            return;
        }       

        names = new List<string>();
        types = new List<CmdParamType>();
        values = new List<TypedObject>();

        foreach(CmdObjectParam p in this)
        {
            names.Add(p.varName);
            types.Add(p.type);
            values.Add(p.value);
        }
    }

    /// <summary>
    /// Writes back into elements that already exist, by index, so the list must hold at least as
    /// many entries as values, and the three lists must be the same length.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if(values != null)
        {
            for(int i=0; i < values.Count; i++)
            {
                this[i].type = types[i];
                this[i].value = values[i];
                this[i].varName = names[i];
            }            
        }
    }
}

/// <summary>
/// Concrete subclasses fix T so that each parameter kind can be declared as a serializable field
/// with its own description.
/// </summary>
[Serializable]
public class CmdIntParam : CmdParam<int>
{ public CmdIntParam(string desc) : base(desc) { }
  public CmdIntParam(string desc, int _val) : base(desc, _val) { }
}

[Serializable]
public class CmdFloatParam : CmdParam<float>
{ public CmdFloatParam(string desc) : base(desc) { }
  public CmdFloatParam(string desc, float _val) : base(desc, _val) { }  
}

[Serializable]
public class CmdBoolParam : CmdParam<bool>
{ public CmdBoolParam(string desc) : base(desc) { }
  public CmdBoolParam(string desc, bool _val) : base(desc, _val) { }
}

[Serializable]
public class CmdStringParam : CmdParam<string>
{ public CmdStringParam(string desc) : base(desc) { }
  public CmdStringParam(string desc, string _val) : base(desc, _val) { }
}

[Serializable]
public class CmdGObjectParam : CmdParam<GameObject>
{ public CmdGObjectParam(string desc) : base(desc) { }
  public CmdGObjectParam(string desc, GameObject _val) : base(desc, _val) { }
}

[Serializable]
public class CmdCommandParam : CmdParam<CmdDefinition>
{ public CmdCommandParam(string desc) : base(desc) { }
  public CmdCommandParam(string desc, CmdDefinition _val) : base(desc, _val) { }
}

[Serializable]
public class CmdObjectParam : CmdParam<TypedObject>
{
    public CmdObjectParam(string desc) : base(desc) { }

    /// <summary>
    /// Starts as an empty TypedObject of the given variable type.
    /// </summary>
    public CmdObjectParam(string desc, VarTypes type) : base(desc, new TypedObject(type)) { }
    public CmdObjectParam(string desc, TypedObject _val) : base(desc, _val) { }


    /// <summary>
    /// Only literal values resolve here; any variable-backed type logs an error and returns null,
    /// so variable reads go through Get&lt;T&gt;.
    /// </summary>
    public override TypedObject Get(Command.Context _context)
    {
        switch(type)
        {
            case CmdParamType.Value:
                 return value;
        }

        Debug.LogError("CmdObjectParam::Get: Unexpected error!");
        return null;
    }

    /// <summary>
    /// Unwraps a literal with GetTheObject&lt;T&gt;, or reads the named variable directly as T. Any
    /// exception, such as a failed cast, is logged and default(T) is returned. A type with no case
    /// also logs an error and falls back to default(T).
    /// </summary>
    public T Get<T>(Command.Context _context)
    {
        try
        {
            switch(type)
            {
                case CmdParamType.Value:
                        return Get(_context).GetTheObject<T>();
    
    
                case CmdParamType.ContextVar:
                        return _context.GetVar<T>(varName);
    
                case CmdParamType.LocalVar:
                        return localVars.GetVar<T>(varName);
    
                case CmdParamType.GlobalVar:
                        return GlobalVars.Get<T>(varName);    
            }

            Debug.LogError("CmdObjectParam::Get<T>: Unexpected param type!");
        }
        catch(Exception e)
        {
            Debug.LogError("CmdObjectParam::Get<T>: " + e.Message);
        }

        return default(T);
    }
}

[Serializable]
public class CmdDirectionParam : CmdParam<eDirection>
{ public CmdDirectionParam(string desc) : base(desc) { }
  public CmdDirectionParam(string desc, eDirection _val) : base(desc, _val) { }
}

} //namespace
