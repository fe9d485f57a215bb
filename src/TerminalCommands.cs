/*
 * Debug commands for the in-game terminal. Each static method carries a RegisterCommand attribute
 * with its help text and argument limits, and receives the parsed arguments as a CommandArg array.
 * Most handlers return early when Terminal.IssuedError is set after reading an argument, so a
 * failed parse does not reach the game call. Commands mostly forward to singletons such as the
 * player instance, its InventoryController, DialogueController, PersistentDataManager, UIMap,
 * GlobalVars and PlayerHud. The nested DummyHidingPlace gives hideplayer a zero-delay hiding place
 * held in one shared static instance.
 */
using UnityEngine;
using CommandTerminal;
using System;
using System.Collections.Generic;
using Gamekit2D;
using Ixralin;
using UnityEngine.Events;

public class TerminalCommands
{

#region Dummy Hiding Place

  /// <summary>
  /// IHidingPlace with every delay zero; OnHidden calls EnableShowUp at once, so the player may
  /// show up again immediately.
  /// </summary>
  class DummyHidingPlace : IHidingPlace
  {

    /// <summary>
    /// Passes itself to HideAway as the hiding place whose delays and callbacks apply.
    /// </summary>
    public void Hide()
    {
      PlayerCharacter.PlayerInstance.HideAway(this);
    }

    #region IHidingPlace

    float IHidingPlace.PreHideDelay     { get { return 0f; } }
    float IHidingPlace.PostHideDelay    { get { return 0f; } }
    float IHidingPlace.PreShowUpDelay   { get { return 0f; } }
    float IHidingPlace.PostShowUpDelay  { get { return 0f; } }

    void IHidingPlace.OnHidden()
    {
      PlayerCharacter.PlayerInstance.EnableShowUp();
    }

    void IHidingPlace.ShowUp()
    {
      PlayerCharacter.PlayerInstance.ShowUpAgain(0f);
    }

    void IHidingPlace.OnShown()
    {
    }

    #endregion

  }

  /// <summary>
  /// One shared instance, reused on every hide command.
  /// </summary>
  static DummyHidingPlace       m_DummyHidingPlace = new DummyHidingPlace();

#endregion


  /// <summary>
  /// Does nothing when run; it only adds an entry under this name to the command list.
  /// </summary>
  [RegisterCommand(Help = "", MaxArgCount = 0, MinArgCount = 0)]
  static void Command___DARK_ABYSS_COMMANDS________________________(CommandArg[] args)
  {
  }

  [RegisterCommand(Help = "Test", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandTest(CommandArg[] args)
  {
    ScreenShotMaker.Instance.CaptureScreenShot();
  }

  /// <summary>
  /// Applies the value only if it parsed as a float, e.g. 0.5 halves game speed and 0 freezes
  /// scaled time.
  /// </summary>
  [RegisterCommand(Help = "Set Time Scale", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandSpeed(CommandArg[] args)
  {
    float val = args[0].Float;

    if (Terminal.IssuedError) return;

    Time.timeScale = val;
  }

  [RegisterCommand(Help = "Show Dialogue [@Talker] KeyPage1 [KeyPage2 .. KeyPageN]", MaxArgCount = 100, MinArgCount = 1)]
  static void CommandDialog(CommandArg[] args)
  {
    List<string> texts = new List<string>();

    foreach (var arg in args)
    {
      string text = arg.String;
      if (Terminal.IssuedError)
        return;
      texts.Add(text);
    }

    if (texts[0].StartsWith("@"))
    {
      string talker = texts[0].Substring(1);
      texts.RemoveAt(0);
      DialogueController.Instance.ShowDialogue(talker, texts, null);
      return;
    }

    DialogueController.Instance.ShowDialogue("", texts, null);
  }

  /// <summary>
  /// One part shows a plain choice with new empty accept and decline events. Two parts, as in
  /// npc@q1, show a named choice with talker npc, text q1 and null events. More parts only log an
  /// error.
  /// </summary>
  [RegisterCommand(Help = "Show Dialogue Choice: [TalkerKey@]TextKey)", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandChoice(CommandArg[] args)
  {
    UnityEvent onAccept = new UnityEvent();
    UnityEvent onDecline = new UnityEvent();

    string text = args[0].String;
    string[] tags = text.Split('@');

    if (tags.Length == 1)
    {
      DialogueController.Instance.ShowChoice(text, onAccept, onDecline, new DialogueController.ChoiceOptions());
      return;
    }

    if (tags.Length == 2)
    {
      DialogueController.Instance.ShowNamedChoice(tags[0], tags[1], null,null, new DialogueController.ChoiceOptions());
      return;
    }
    
    Terminal.Log("Wrong format! Too many @!");
  }

  [RegisterCommand(Help = "Show inventory", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandInventory(CommandArg[] args)
  {
    if (PlayerCharacter.PlayerInstance && PlayerCharacter.PlayerInstance.InventoryController)
      PlayerCharacter.PlayerInstance.InventoryController.Dump();
  }

  /// <summary>
  /// Amount defaults to 1, so add key and add key 1 match.
  /// </summary>
  [RegisterCommand(Help = "Add Item(s): add key [amount] ", MaxArgCount = 2, MinArgCount = 1)]
  static void CommandAdd(CommandArg[] args)
  {
    string key = args[0].String;
    if (Terminal.IssuedError)
      return;

    int amount = 1;
    if (args.Length > 1)
    {
      amount = args[1].Int;
      if (Terminal.IssuedError)
        return;
    }

    PlayerCharacter.PlayerInstance.GetComponent<InventoryController>().AddItem(key, amount);
  }

  /// <summary>
  /// Same argument rules as add, but removes.
  /// </summary>
  [RegisterCommand(Help = "Delete Item(s): del key [amount] ", MaxArgCount = 2, MinArgCount = 1)]
  static void CommandDel(CommandArg[] args)
  {
    string key = args[0].String;
    if (Terminal.IssuedError)
      return;

    int amount = 1;
    if (args.Length > 1)
    {
      amount = args[1].Int;
      if (Terminal.IssuedError)
        return;
    }

    PlayerCharacter.PlayerInstance.GetComponent<InventoryController>().RemoveItem(key, amount);
  }

  /// <summary>
  /// An unusable key is reported without touching the inventory. Otherwise UseItem's false result
  /// is reported as the item being absent.
  /// </summary>
  [RegisterCommand(Help = "Use Item: use key ", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandUse(CommandArg[] args)
  {
    string key = args[0].String;
    if (Terminal.IssuedError)
      return;

    if (ItemManager.IsUsable(key))
    {
      bool usedSomething = PlayerCharacter.PlayerInstance.GetComponent<InventoryController>().UseItem(key, Ixralin.Inventory.InventoryUI.Instance);
      if (usedSomething)
        Terminal.Log("{0} used.", key);
      else
        Terminal.Log("Has not {0} item.", key);

    }
    else
    {
      Terminal.Log("{0}  is not usable.", key);
    }
  }

  /// <summary>
  /// Only equippable keys reach EquipItem; a false result is logged as the item being absent.
  /// </summary>
  [RegisterCommand(Help = "Equip Item: equip key ", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandEquip(CommandArg[] args)
  {
    string key = args[0].String;
    if (Terminal.IssuedError)
      return;

    if (ItemManager.IsEquippable(key))
    {
      bool usedSomething = PlayerCharacter.PlayerInstance.GetComponent<InventoryController>().EquipItem(key);
      if (usedSomething)
        Terminal.Log("{0} equipped.", key);
      else
        Terminal.Log("Has not {0} item.", key);

    }
    else
    {
      Terminal.Log("{0} is not equippable.", key);
    }
  }

  [RegisterCommand(Help = "Unequip Item: equip key ", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandUnequip(CommandArg[] args)
  {
    string key = args[0].String;
    if (Terminal.IssuedError)
      return;

    if (ItemManager.IsEquippable(key))
    {
      bool usedSomething = PlayerCharacter.PlayerInstance.GetComponent<InventoryController>().UnequipItem(key);
      if (usedSomething)
        Terminal.Log("{0} unequipped.", key);
      else
        Terminal.Log("Cannot unequip {0} item.", key);

    }
    else
    {
      Terminal.Log("{0} is not equippable.", key);
    }
  }

  /// <summary>
  /// Clears first, then adds common items at the per-slot maximum from GetMaxBySlot and each key
  /// and note item once.
  /// </summary>
  [RegisterCommand(Help = "Get all inventory items", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandAllItems(CommandArg[] args)
  {
    InventoryController ic = PlayerCharacter.PlayerInstance.InventoryController;

    ic.Clear();

    foreach (var kvp in ItemManager.Instance.m_CommonItemList.m_Items)
    {
      string key = kvp.Key;
      int max = ItemManager.GetMaxBySlot(key);
      ic.AddItem(key, max);
    }

    foreach (var kvp in ItemManager.Instance.m_KeyItemList.m_Items)
      ic.AddItem(kvp.Key, 1);

    foreach (var kvp in ItemManager.Instance.m_NoteItemList.m_Items)
      ic.AddItem(kvp.Key, 1);
  }

  /// <summary>
  /// No argument hides help; one shows that help key. Both are skipped when UIHelp has no instance.
  /// </summary>
  [RegisterCommand(Help = "Show help text, or hide without arguments", MaxArgCount = 1, MinArgCount = 0)]
  static void CommandTuto(CommandArg[] args)
  {
    if (args.Length == 0)
    {
      UIHelp.Instance?.HideHelp();
      return;
    }

    string helpKey = args[0].String;
    if (Terminal.IssuedError)
      return;

    UIHelp.Instance?.ShowHelp(helpKey);
  }

  /// <summary>
  /// Defaults are slot 1 and tag G. The tag must be a single letter from A to G in either case,
  /// mapped by its offset from A: save 5 c gives slot 5 and tag value 2, and G gives 6. A bad tag
  /// is reported before a bad slot, and either stops the save.
  /// </summary>
  [RegisterCommand(Help = "Save Game SLOT(0..99) DEST_TAG(A..G)", MaxArgCount = 2, MinArgCount = 0)]
  static void CommandSave(CommandArg[] args)
  {
    int slot = 1;
    string destTagStr = "G";

    if (args.Length > 0)
    {
      slot = args[0].Int;
    }

    if (Terminal.IssuedError)
      return;

    if (args.Length > 1)
    {
      destTagStr = args[1].String;
    }

    if (Terminal.IssuedError)
      return;

    if (destTagStr.Length != 1)
    {
      Terminal.Log("Error: invalid DEST_TAG");
      return;
    }

    SceneTransitionDestination.DestinationTag destTag;

    char destTagChar = destTagStr.ToUpper()[0];

    if ( destTagChar < 'A' || destTagChar > 'G' )
    {
      Terminal.Log("Error: invalid DEST_TAG");
      return;
    }
    
    destTag = (SceneTransitionDestination.DestinationTag) ( destTagChar - 'A' ) ;

    if (slot < 0 || slot > 99)
    {
      Terminal.Log("Error: invalid SLOT");
      return;
    }
    Terminal.Log("Saving game...");
    PersistentDataManager.Instance.SaveGame(slot,destTag);
    Terminal.Log("Saved game!");
  }

  /// <summary>
  /// No argument continues via ContinueGame; otherwise the slot must lie in 0..99.
  /// </summary>
  [RegisterCommand(Help = "Load Game [SLOT(0..99)] no arguments = continue", MaxArgCount = 1, MinArgCount = 0)]
  static void CommandLoad(CommandArg[] args)
  {
    if (args.Length == 0)
    {
      Terminal.Log("Loading continue game...");
      PersistentDataManager.Instance.ContinueGame();
      Terminal.Log("Loaded game!");
      return;
    }

    int slot = args[0].Int;
    if (Terminal.IssuedError)
      return;

    if (slot < 0 || slot > 99)
    {
      Terminal.Log("Error: invalid SLOT");
      return;
    }


    Terminal.Log("Loading game...");
    PersistentDataManager.Instance.LoadGame(slot);
  }

  /// <summary>
  /// Two arguments set sector and floor directly, with no scene lookup. Otherwise the current
  /// sector and floor come from the LevelData under the single Level-tagged object. One argument
  /// takes the floor from the argument, and no argument uses both current values.
  /// </summary>
  [RegisterCommand(Help = "GetMap [SECTOR(current otherwise)] [FLOOR(current otherwise)]: Set this map available", MaxArgCount = 2, MinArgCount = 0)]
  static void CommandGetMap(CommandArg[] args)
  {
    int sector, floor;

    if (args.Length == 2) // SECTOR FLOOR
    {
      sector = args[0].Int;
      floor = args[1].Int;
      if (Terminal.IssuedError)
        return;

      UIMap.Instance?.SetMapAvailable(sector, floor, true);
      return;
    }

    // Zero or several Level-tagged objects leave the sector unknown and abort.
    GameObject[] levels = GameObject.FindGameObjectsWithTag("Level");
    GameObject level = null;

    if (levels.Length > 1)
    {
      Terminal.Log("UIMap: Hay más de dos GameObjects en la escena con tag Level!");
      return;
    }

    if (levels.Length == 1)
      level = levels[0];

    if (!level)
    {
      Terminal.Log("Error: Map/Sector cannot be deduced!");
      return;
    }

    LevelData ld = level.GetComponentInChildren<LevelData>();

    if (!ld)
    {
      Terminal.Log("Error: Map/Sector cannot be deduced!");
      return;
    }

    if (args.Length == 1) // FLOOR => CUR_SECTOR FLOOR
    {
      sector = args[0].Int;
      if (Terminal.IssuedError)
        return;

      UIMap.Instance?.SetMapAvailable(ld.sector, args[0].Int, true);
      return;
    }

    if (args.Length == 0) // ============> CUR_SECTOR CUR_FLOOR
    {
      UIMap.Instance?.SetMapAvailable(ld.sector, ld.floor, true);
    }
  }

  /// <summary>
  /// Sets the global flag named ReportPrefixVar plus the number to true, e.g. NUM 3 gives the name
  /// ending in 3.
  /// </summary>
  [RegisterCommand(Help = "GetReport NUM: Get Report number NUM enabled", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandGetReport(CommandArg[] args)
  {

    int num = args[0].Int;
    if (Terminal.IssuedError)
      return;

    GlobalVars.Set(UIInformes.ReportPrefixVar+num,true);
  }

  [RegisterCommand(Help = "AllReports: Get all reports", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandAllReports(CommandArg[] args)
  {
    // Reports 1 through 10 inclusive.
    for ( int i=1 ; i<=10 ; i++ )
      GlobalVars.Set(UIInformes.ReportPrefixVar+i,true);
  }

  [RegisterCommand(Help = "Reports: Show Reports window", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandReports(CommandArg[] args)
  {
    UINotes.Instance.Show("INFORMES", "", null);
  }

  /// <summary>
  /// Keeps the aspect ratio by truncating height × width / current width. On 1920x1080, res 1280
  /// gives 1080 × 1280 / 1920 = 720.
  /// </summary>
  [RegisterCommand(Help = "res width: Set Resolution width", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandRes(CommandArg[] args)
  {
    int width = args[0].Int;
    if (Terminal.IssuedError)
      return;

    int height = ( (int) ( (float) Screen.height * width / Screen.width ) );
    Screen.SetResolution(width,height,Screen.fullScreen);
  }

  [RegisterCommand(Help = "Window: Cambia entre modo ventana y fullscreen", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandWindow(CommandArg[] args)
  {
    // Toggles fullscreen at the current size.
    Screen.SetResolution(Screen.width, Screen.height, !Screen.fullScreen);
  }

  [RegisterCommand(Help = "fps [target] (sin argumentos máximo FPS)", MaxArgCount = 1, MinArgCount = 0)]
  static void CommandFps(CommandArg[] args)
  {
    // -1 is the value Unity takes as the platform's default frame rate.
    int fpsTarget = -1;
    if (args.Length > 0)
    {
      fpsTarget = args[0].Int;
      if (Terminal.IssuedError)
        return;
    }
    Application.targetFrameRate = fpsTarget;
  }

  /// <summary>
  /// Scans every active component, keeps Teuthid instances, and kills those whose first child
  /// Renderer reports isVisible.
  /// </summary>
  [RegisterCommand(Help = "Kill: Kill visible enemies", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandKill(CommandArg[] args)
  {
    foreach (Component mb in GameObject.FindObjectsOfType<Component>())
    {
      Teuthid teuthid = mb as Teuthid;
      if (teuthid == null)
        continue;

      if ( teuthid.GetComponentInChildren<Renderer>().isVisible)
        teuthid.Die();
    }
  }

  [RegisterCommand(Help = "TeuthidsOn: Enable Teuthids", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandTeuthidsOn(CommandArg[] args)
  {
    TeuthidManager.Instance.EnableTeuthids();
  }

  [RegisterCommand(Help = "TeuthidsOff: Disable Teuthids", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandTeuthidsOff(CommandArg[] args)
  {
    TeuthidManager.Instance.DisableTeuthids();
  }

  [RegisterCommand(Help = "Hide player away", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandHidePlayer(CommandArg[] args)
  {
    m_DummyHidingPlace.Hide();
  }

  /// <summary>
  /// Shows the player again with zero delay; does nothing without a player.
  /// </summary>
  [RegisterCommand(Help = "Show player up again", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandShowPlayer(CommandArg[] args)
  {
    if ( PlayerCharacter.PlayerInstance )
      PlayerCharacter.PlayerInstance.ShowUpAgain(0f);
  }

  [RegisterCommand(Help = "Block player stats", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandStatsOff(CommandArg[] args)
  {
    PlayerCharacter.PlayerInstance?.SetStatsBlocked(true);
  }

  /// <summary>
  /// Also shows the HUD; the low and max commands below call this first.
  /// </summary>
  [RegisterCommand(Help = "Unblock player stats", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandStatsOn(CommandArg[] args)
  {
    PlayerCharacter.PlayerInstance?.SetStatsBlocked(false);
    PlayerHud.Instance?.SetVisible(true);
  }

  [RegisterCommand(Help = "Show Hud", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandHudOn(CommandArg[] args)
  {
    PlayerHud.Instance?.SetVisible(true);
  }

  /// <summary>
  /// Also blocks stats, the reverse of statson.
  /// </summary>
  [RegisterCommand(Help = "Hide Hud", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandHudOff(CommandArg[] args)
  {
    PlayerHud.Instance?.SetVisible(false);
    PlayerCharacter.PlayerInstance?.SetStatsBlocked(true);
  }

  /// <summary>
  /// Stops quietly if the player or its Energy component is missing.
  /// </summary>
  [RegisterCommand(Help = "Set PJ energy Low", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandEnergyLow(CommandArg[] args)
  {
    CommandStatsOn(args);

    PlayerCharacter pc = PlayerCharacter.PlayerInstance;

    if (pc == null)
      return;

    Energy energy = pc.GetComponentInSibling<Energy>();

    if (energy == null)
      return;

    energy.SetLow();
  }

  /// <summary>
  /// Same flow as energylow, on the Breather's oxygen.
  /// </summary>
  [RegisterCommand(Help = "Set PJ Oxygen Low", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandO2Low(CommandArg[] args)
  {
    CommandStatsOn(args);

    PlayerCharacter pc = PlayerCharacter.PlayerInstance;

    if (pc == null)
      return;

    Breather breath = pc.GetComponentInSibling<Breather>();

    if (breath == null)
      return;

    breath.SetLowOxygen();
  }

  [RegisterCommand(Help = "Set PJ energy Max", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandEnergyMax(CommandArg[] args)
  {

    CommandStatsOn(args);

    PlayerCharacter pc = PlayerCharacter.PlayerInstance;

    if (pc == null)
      return;

    Energy energy = pc.GetComponentInSibling<Energy>();

    if (energy == null)
      return;

    energy.SetMax();
  }

  [RegisterCommand(Help = "Set PJ Oxygen Max", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandO2Max(CommandArg[] args)
  {
    CommandStatsOn(args);

    PlayerCharacter pc = PlayerCharacter.PlayerInstance;

    if (pc == null)
      return;

    Breather breath = pc.GetComponentInSibling<Breather>();

    if (breath == null)
      return;

    breath.SetMaxOxygen();
  }

  /// <summary>
  /// Toggles isTrigger on the player's Collider2D, so it stops physically colliding, and prints the
  /// new state.
  /// </summary>
  [RegisterCommand(Help = "Ghost: toogle ghost mode", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandGhost(CommandArg[] args)
  {
    PlayerCharacter pc = PlayerCharacter.PlayerInstance;

    if (pc)
    {
      Collider2D collider = pc.GetComponent<Collider2D>();
      collider.isTrigger = !collider.isTrigger;
      MonoBehaviour.print($"Ghost mode = {collider.isTrigger}");
    }
  }

  [RegisterCommand(Help = "PJ dies", MaxArgCount = 0, MinArgCount = 0)]
  static void CommandDie(CommandArg[] args)
  {
    PlayerCharacter.PlayerInstance?.OnDie();
  }

  /// <summary>
  /// Reads both arguments before a single error check, then stores the int under the name.
  /// </summary>
  [RegisterCommand(Help = "setgint name value: Set Global Int", MaxArgCount = 2, MinArgCount = 2)]
  static void CommandSetGInt(CommandArg[] args)
  {
    string name = args[0].String;
    int value = args[1].Int;
    if (Terminal.IssuedError)
      return;
    GlobalVars.Instance.SetVar<int>(name, value);
  }

  /// <summary>
  /// Logs as name: value.
  /// </summary>
  [RegisterCommand(Help = "getgint name value: Get Global Int", MaxArgCount = 1, MinArgCount = 1)]
  static void CommandGetGInt(CommandArg[] args)
  {
    string name = args[0].String;
    if (Terminal.IssuedError)
      return;
    Terminal.Log("{0}: {1}", name, GlobalVars.Instance.GetVar<int>(name));
  }

}
