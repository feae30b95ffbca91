// Builds the scene "Menu" in code, as the Unity editor's scene would hold it: each object that a script reads, named after the field that holds it.
using System;
using System.Reflection;
using Kart;
using PSXShaderKit;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Creates every object of the Menu scene in code and fills the script fields that a scene file
/// would hold: public ones directly, private ones through SetField. The helpers name each object
/// after its field and array items "field[i]", which is how Commands finds them by name.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        // Both prefabs are built first because the NetworkManager and Multiplayer below keep
        // references to them.
        GameObject player = PlayerPrefab();
        GameObject row = LobbyRowPrefab();

        GameObject network = new GameObject("NetworkManager", typeof(NetworkManager), typeof(UnityTransport));
        // The netcode stub's Spawn instantiates this prefab for each player, the host included.
        network.GetComponent<NetworkManager>().NetworkConfig.PlayerPrefab = player;

        GameObject menu = Ui("Menu", null);
        // The title carries the WaveTextEffect; show prints its mesh heights as "wave=".
        Text("Title", menu.transform, "Pirate Dice").gameObject.AddComponent<WaveTextEffect>();
        LobbyUI lobbyUI = OnlineMenu(menu.transform);
        GameObject launch = Ui("LaunchGameBtn", menu.transform);
        launch.tag = "LaunchGameBtn";
        // Both launch buttons start inactive and get no listener here.
        Button("LaunchButton", launch.transform, null, false);
        Text("Label", Button("ModeButton", launch.transform, null, false).transform, "Classic");

        Multiplayer multiplayer = new GameObject("Multiplayer", typeof(Multiplayer)).GetComponent<Multiplayer>();
        multiplayer.lobbyObject = row;
        // Child 0 of Lobby is the "lobbyTransform" object, which OnlineMenu creates first under
        // Lobby. Adding a child to Lobby ahead of it would change what this picks.
        multiplayer.lobbyTransform = lobbyUI.Lobby.transform.GetChild(0);
        multiplayer.lobbyui = lobbyUI;

        PlayerCanvas seats = new GameObject("PlayerCanvas", typeof(PlayerCanvas)).GetComponent<PlayerCanvas>();
        seats.transform.position = new Vector3(0, 2, 0);
        // playerNumberTXT is a child of the PlayerCanvas, which sits two units up.
        seats.playerNumberTXT = Text("playerNumberTXT", seats.transform);

        GameManager gm = Game();

        SceneManagerUI sceneManagerUI = new GameObject("SceneManagerUI", typeof(SceneManagerUI)).GetComponent<SceneManagerUI>();
        sceneManagerUI.gameObject.tag = "MenuManager";
        sceneManagerUI.Menu = menu;
        // InGame is the GameManager's first child: the inactive canvas that Game creates before
        // anything else under it. This line relies on that order.
        sceneManagerUI.InGame = gm.transform.GetChild(0).gameObject;

        // The camera, orb, wheel and lighthouse come last and hold no reference to the menu
        // objects.
        VisualScripts();
    }

    private static LobbyUI OnlineMenu(Transform menu)
    {
        LobbyUI ui = Ui<LobbyUI>("LobbyUI", menu);
        ui.gameObject.tag = "ForTheLobbyUI";
        ui.OnlineMainMenu = Ui("OnlineMainMenu", ui.transform);
        // Only OnlineMainMenu starts active; Lobby, roomMenu and ScoreMenu start hidden.
        ui.Lobby = Ui("Lobby", ui.transform, false);
        ui.roomMenu = Ui("roomMenu", ui.transform, false);
        ui.ScoreMenu = Ui("ScoreMenu", ui.transform, false);
        Transform main = ui.OnlineMainMenu.transform;
        // LobbyUI's own field called name, of type TMP_InputField, takes the input field; the
        // object's name is not changed here.
        ui.name = Ui<TMP_InputField>("name", main);
        // These three buttons go into private serialized fields, set by name, and get no listener
        // here.
        SetField(ui, "createLobbyButton", Button("createLobbyButton", main));
        SetField(ui, "quickJoinGame", Button("quickJoinGame", main));
        SetField(ui, "reloadLobbyButton", Button("reloadLobbyButton", main));
        // MainMenu and JoinById are wired straight to LobbyUI methods.
        Button("MainMenu", main, ui.MmainMenu);
        Ui("lobbyTransform", ui.Lobby.transform);
        SetField(ui, "quitLobby", Button("quitLobby", ui.Lobby.transform));
        Button("JoinById", ui.Lobby.transform, ui.joinLobbyById);
        ui.roomName = Text("roomName", ui.roomMenu.transform);
        SetField(ui, "quitRoom", Button("quitRoom", ui.roomMenu.transform));
        return ui;
    }

    private static GameObject LobbyRowPrefab()
    {
        // A root object with no parent, made into the lobby row prefab that Multiplayer is given.
        lobbyGameObject row = Ui<lobbyGameObject>("lobbyGameObject", null);
        row.RoomName = Text("RoomName", row.transform);
        row.playercount = Text("playercount", row.transform);
        row.playermax = Text("playermax", row.transform);
        SetField(row, "joinLobbyButton", Button("joinLobbyButton", row.transform));
        Engine.MakePrefab(row.gameObject);
        return row.gameObject;
    }

    private static GameObject PlayerPrefab()
    {
        // PlayerNetwork and HostGameManager sit on the root in that order. The netcode stub
        // numbers an object's network behaviours by component order, and every peer builds this
        // same prefab, so those numbers agree across peers.
        GameObject player = new GameObject("Player", typeof(PlayerNetwork), typeof(HostGameManager));
        player.tag = "Player";
        Transform seat = player.transform;
        PlayerNetwork pn = player.GetComponent<PlayerNetwork>();
        pn.NameTXT = Text("NameTXT", seat);
        pn.crownsCount = Text("crownsCount", seat);
        pn.PositiveAddDiceTXT = Text("PositiveAddDiceTXT", seat);
        pn.NegativeLoseDiceTXT = Text("NegativeLoseDiceTXT", seat);
        pn.NumberOfDiceTXT = Text("NumberOfDiceTXT", seat);
        pn.SpriteRend = Image("SpriteRend", seat);
        pn.BoiteALogo = Sprites("BoiteALogo", 4);
        // Seven inactive objects, "CurrentActivity[0]" to "CurrentActivity[6]", all under the
        // player.
        pn.CurrentActivity = Many("CurrentActivity", 7, n => Ui(n, seat, false));

        CardInteraction ci = Ui<CardInteraction>("CardInteraction", seat);
        ci.Player = player;
        ci.PN = pn;
        ci.DiceGameObject = Ui("DiceGameObject", ci.transform, false);
        // The five dice images sit under DiceGameObject, so they show and hide with it.
        ci.ImageDice = Many("ImageDice", 5, n => Image(n, ci.DiceGameObject.transform));
        ci.Dices = Sprites("Dices", 9);
        // Inactive at first, with TapButton as its listener; only its GameObject is stored.
        ci.Button = Button("Button", ci.transform, ci.TapButton, false).gameObject;
        pn.CI = ci;

        SeeOtherDice see = Ui<SeeOtherDice>("SeeOtherDice", seat);
        see.Player = player;
        see.WInDice = Ui("WInDice", see.transform, false);
        see.LoseDice = Ui("LoseDice", see.transform, false);
        see.ImageDice = Many("ImageDice", 5, n => Image(n, see.transform));
        see.Dices = Sprites("Dices", 9);

        VoteNote note = Ui<VoteNote>("VoteNote", seat);
        note.GO = player;
        note.voteNote = Ui("voteNote", note.transform, false);
        note.text = Text("text", note.voteNote.transform);
        note.Im = Image("Im", note.voteNote.transform);

        // A text object that also carries DebuggerJoueur, pointed at this player.
        Text("DebuggerJoueur", seat).gameObject.AddComponent<DebuggerJoueur>().Joueur = player;
        Engine.MakePrefab(player);
        return player;
    }

    private static GameManager Game()
    {
        GameManager gm = new GameObject("GameManager", typeof(GameManager), typeof(AudioSource)).GetComponent<GameManager>();
        gm.gameObject.tag = "GameManager";
        gm.AudioPlayer = gm.GetComponent<AudioSource>();
        // Two clips named like the array items they fill.
        gm.song = new[] { new AudioClip { name = "song[0]" }, new AudioClip { name = "song[1]" } };
        gm.logo = Sprites("logo", 4);
        gm.DicesSprites = Sprites("DicesSprites", 8);
        gm.SpecialDice = Sprites("SpecialDice", 4);
        gm.PuzzleSprite = Sprites("PuzzleSprite", 31);
        gm.CardsSprite = Sprites("CardsSprite", 5);
        // The InGame canvas and each game screen under it start inactive.
        Transform inGame = Ui<Canvas>("InGame", gm.transform, false).transform;

        // Each screen goes into its GameManager field, and its transform becomes the parent for
        // that screen's items.
        Transform roll = (gm.RollDiceScene = Ui("RollDiceScene", inGame, false)).transform;
        gm.DiceiRollMenu = Many("DiceiRollMenu", 5, n => Image(n, roll));
        gm.RollDice = Button("RollDice", roll, gm.RollTheDice);
        gm.Play = Button("Play", roll, gm.okRollDice);
        gm.scorebaord = Many("scorebaord", 6, n => Ui(n, roll, false));
        gm.RuleInRollTXT = Text("RuleInRollTXT", roll);
        gm.NBDicteInRollTXT = Text("NBDicteInRollTXT", roll);
        gm.CachDe = Ui("CachDe", roll, false);
        gm.SceauDeVigntDe = Ui("SceauDeVigntDe", roll, false);
        gm.MainXDice = Ui<Animator>("MainXDice", roll);
        // The roll screen's pieces get three slots, without the shop's fourth.
        gm.gpp = Pieces("gpp", roll, gm, false);
        Transform box = (gm.BoxEffect = Ui("BoxEffect", roll, false)).transform;
        gm.NameOfPuzzle = Text("NameOfPuzzle", box);
        gm.EffectOfPuzzle = Text("EffectOfPuzzle", box);
        Button("Apply", box, gm.ApplyPuzzleEffect);
        Button("Skip", box, gm.SkipPuzzleEffect);

        Transform haggle = (gm.HaggleScene = Ui("HaggleScene", inGame, false)).transform;
        gm.Dicei = Many("Dicei", 5, n => Image(n, haggle));
        gm.NbDiceStatTXT = Text("NbDiceStatTXT", haggle);
        gm.DiceStat = Image("DiceStat", haggle);
        gm.PirateNumberTXT = Text("PirateNumberTXT", haggle);
        gm.DiceTotalTXT = Text("DiceTotalTXT", haggle);
        gm.TurnTXT = Text("TurnTXT", haggle);
        gm.RoundTXT = Text("RoundTXT", haggle);
        gm.NBDiceTXT = Text("NBDiceTXT", haggle);
        gm.GoldTXT = Text("GoldTXT", haggle);
        gm.RuleTXT = Text("RuleTXT", haggle);
        // ButtonRoll gets no listener here; only its GameObject is stored.
        gm.ButtonRoll = Button("ButtonRoll", haggle).gameObject;
        DiceBoxOpen diceBox = Ui<DiceBoxOpen>("DiceBox", haggle);
        diceBox.GM = gm;
        // Placed 400 left of and 200 below the haggle screen's origin.
        diceBox.transform.localPosition = new Vector3(-400, -200, 0);
        diceBox.lockGO = Ui("lockGO", diceBox.transform);
        // A Button added to DiceBox itself makes the box clickable, calling ToggleVolet.
        diceBox.gameObject.AddComponent<Button>().onClick.AddPersistentListener(diceBox.ToggleVolet);
        gm.OutbidBox = Ui<VoletDeplacement>("OutbidBox", haggle);
        // The box's own RectTransform, which Ui always provides, is its volet; pointA and pointB
        // lie 300 units apart vertically.
        gm.OutbidBox.volet = (RectTransform)gm.OutbidBox.transform;
        gm.OutbidBox.pointA = new Vector2(0, -100);
        gm.OutbidBox.pointB = new Vector2(0, -400);
        Transform outbid = gm.OutbidBox.transform;
        gm.NbDiceVoteTXT = Text("NbDiceVoteTXT", outbid);
        gm.DiceVote = Image("DiceVote", outbid);
        gm.CadenaPalifico = Ui("CadenaPalifico", outbid, false);
        Button("UpDice", outbid, gm.UpDice);
        Button("DownDice", outbid, gm.DownDice);
        Button("UpNbDice", outbid, gm.UpNbDice);
        Button("DownNbDice", outbid, gm.DownNbDice);
        gm.ButtonOutbid = Button("ButtonOutbid", outbid, gm.Outbid).gameObject;
        gm.ButtonLiar = Button("ButtonLiar", outbid, gm.Liar).gameObject;
        gm.ButtonExactly = Button("ButtonExactly", outbid, gm.Exactly).gameObject;
        gm.CA = Ui<CardActualizer>("CA", haggle);
        gm.CA.Card1 = Card("Card1", gm.CA.transform, 0);
        gm.CA.Card2 = Card("Card2", gm.CA.transform, 1);
        // Each card lists the other one as its otherPuzzle.
        gm.CA.Card1.otherPuzzle = new[] { gm.CA.Card2 };
        gm.CA.Card2.otherPuzzle = new[] { gm.CA.Card1 };
        // x comes from the digit before ']': "PuzzleEmplacement[0]" gives -50 and
        // "PuzzleEmplacement[1]" gives 50, both at y -300. This reading only covers single-digit
        // indexes.
        RectTransform[] cardSlots = Many("PuzzleEmplacement", 2, n => Slot(n, gm.CA.transform, -50 + 100 * (n[^2] - '0'), -300));
        foreach (dragAndDropCard card in new[] { gm.CA.Card1, gm.CA.Card2 })
        {
            card.PuzzleEmplacement = cardSlots;
            card.Effect = Ui("Effect", card.transform, false);
            card.Rule = Text("Rule", card.Effect.transform);
            // Each card starts on the slot matching its CardNB, 0 or 1.
            card.transform.localPosition = cardSlots[card.CardNB].localPosition;
        }

        Transform revelation = (gm.RevelationScene = Ui("RevelationScene", inGame, false)).transform;
        gm.RevelationBetTXT = Text("RevelationBetTXT", revelation);
        gm.RevelationBetDice = Image("RevelationBetDice", revelation);
        gm.RevelationTotalTXT = Text("RevelationTotalTXT", revelation);
        gm.RevelationTOtalDice = Image("RevelationTOtalDice", revelation);
        gm.RevelationSommeJokerTotalTXT = Text("RevelationSommeJokerTotalTXT", revelation);
        gm.RevelationTotalTotalTXT = Text("RevelationTotalTotalTXT", revelation);
        gm.RevelationTOtalTotalDice = Image("RevelationTOtalTotalDice", revelation);
        gm.SceauDeCinqDe = Ui("SceauDeCinqDe", revelation, false);
        gm.SceauDeCinqDeTXT = Text("SceauDeCinqDeTXT", gm.SceauDeCinqDe.transform);
        Button("OK", revelation, gm.OKResultMenu);

        Transform liar = (gm.LiarAnimation = Ui("LiarAnimation", inGame, false)).transform;
        gm.PlayerWhoLie = Ui<SpriteRenderer>("PlayerWhoLie", liar);
        gm.PlayerWhoLieTXT = Text("PlayerWhoLieTXT", liar);
        gm.PlayerLiar = Ui<SpriteRenderer>("PlayerLiar", liar);
        gm.PlayerLiarTXT = Text("PlayerLiarTXT", liar);
        Transform exactly = (gm.ExactlyAnimation = Ui("ExactlyAnimation", inGame, false)).transform;
        gm.PlayerExactly = Ui<SpriteRenderer>("PlayerExactly", exactly);
        gm.PLayerExactlyTXT = Text("PLayerExactlyTXT", exactly);

        Transform shop = (gm.ShopScene = Ui("ShopScene", inGame, false)).transform;
        // The shop's pieces get a fourth slot.
        gm.gpps = Pieces("gpps", shop, gm, true);
        shopPuzzleManager offers = Ui<shopPuzzleManager>("shopPuzzleManager", shop);
        offers.dads = Many("dads", 2, n =>
        {
            dragAndDropShop offer = Draggable<dragAndDropShop>(n, offers.transform);
            // Each offer has a single slot of its own: items 0 and 1 go to x -250 and -150 at y
            // 100.
            offer.PuzzleEmplacement = Slot("PuzzleEmplacement", offers.transform, -250 + 100 * (n[^2] - '0'), 100);
            offer.gpp = gm.gpps;
            offer.Effect = Ui("Effect", offer.transform, false);
            offer.Name = Text("Name", offer.Effect.transform);
            offer.Rule = Text("Rule", offer.Effect.transform);
            return offer;
        });
        offers.dadcs = Many("dadcs", 2, n =>
        {
            dragAndDropCardShop offer = Draggable<dragAndDropCardShop>(n, offers.transform);
            // Card offers get slots at x 150 and 250, y -200, and share the haggle screen's
            // CardActualizer.
            offer.PuzzleEmplacement = Slot("PuzzleEmplacement", offers.transform, 150 + 100 * (n[^2] - '0'), -200);
            offer.CA = gm.CA;
            offer.Effect = Ui("Effect", offer.transform, false);
            offer.Rule = Text("Rule", offer.Effect.transform);
            return offer;
        });
        TMP_Text gold = Text("Gold", shop);
        // The gold text object also carries the goldActualiser, whose text field points back at
        // it.
        gold.gameObject.AddComponent<goldActualiser>().text = gold;
        Button("Done", shop, gm.FinShop);

        Transform choose = (gm.ChooseRuleScene = Ui("ChooseRuleScene", inGame, false)).transform;
        RuleCanvas rules = Ui<RuleCanvas>("RuleCanvas", choose);
        rules.GM = gm;
        // RulesText is private on GameManager and read by reflection from this instance, giving
        // one rule button per entry.
        string[] rulesText = (string[])typeof(GameManager).GetField("RulesText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gm);
        rules.RuleObject = Many("RuleObject", rulesText.Length, n =>
        {
            // "RuleObject" is ten characters, so n[11..^1] is the index between the brackets:
            // "RuleObject[12]" gives 12. k is a fresh local for each item, so each listener
            // selects its own rule.
            int k = int.Parse(n[11..^1]);
            Button rule = Button(n, rules.transform, () => gm.SelectARule(k));
            rule.gameObject.tag = "Rule";
            Text("Text", rule.transform, rulesText[k]);
            return rule.gameObject;
        });
        // The wait screen is a direct child of InGame, beside the rule choice screen.
        gm.WaitForTheRuleScene = Ui("WaitForTheRuleScene", inGame, false);
        gm.RuleWaitRoomTXT = Text("RuleWaitRoomTXT", gm.WaitForTheRuleScene.transform);
        return gm;
    }

    /// <summary>Three puzzle pieces in their slots; in the shop a fourth slot is the sell area.</summary>
    private static generatePuzzlePiece Pieces(string name, Transform parent, GameManager gm, bool onShop)
    {
        generatePuzzlePiece pieces = Ui<generatePuzzlePiece>(name, parent);
        pieces.GM = gm;
        // Slots sit at x -100, 0 and 100, plus 200 in the shop, all at y 0, with x read from the
        // digit in each slot name.
        RectTransform[] slots = Many("PuzzleEmplacement", onShop ? 4 : 3, n => Slot(n, pieces.transform, -100 + 100 * (n[^2] - '0'), 0));
        pieces.DAD = Many("DAD", 3, n => Draggable<DragAndDrop>(n, pieces.transform));
        pieces.PuzzleImages = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            DragAndDrop piece = pieces.DAD[i];
            piece.PuzzleEmplacement = slots;
            // otherPuzzle holds the two other pieces, never the piece itself.
            piece.otherPuzzle = Array.FindAll(pieces.DAD, p => p != piece);
            piece.OnShop = onShop;
            piece.Effect = Ui("Effect", piece.transform, false);
            piece.Name = Text("Name", piece.Effect.transform);
            piece.Rule = Text("Rule", piece.Effect.transform);
            // Piece i starts on slot i, so the shop's fourth slot starts empty.
            piece.transform.localPosition = slots[i].localPosition;
            // This is the Image that Draggable added.
            pieces.PuzzleImages[i] = piece.GetComponent<Image>();
        }
        return pieces;
    }

    private static dragAndDropCard Card(string name, Transform parent, int slot)
    {
        dragAndDropCard card = Draggable<dragAndDropCard>(name, parent);
        card.CardNB = slot;
        return card;
    }

    private static T Draggable<T>(string name, Transform parent) where T : Component
    {
        T item = Ui<T>(name, parent);
        // Every draggable gets an Image and a CanvasGroup next to T.
        item.gameObject.AddComponent<Image>();
        item.gameObject.AddComponent<CanvasGroup>();
        return item;
    }

    private static RectTransform Slot(string name, Transform parent, float x, float y)
    {
        RectTransform slot = (RectTransform)Ui(name, parent).transform;
        // Set after parenting, so the offset is relative to the parent.
        slot.anchoredPosition = new Vector2(x, y);
        return slot;
    }

    private static void VisualScripts()
    {
        // The camera sits at (0, 1, -10) and carries the PSX example camera movement.
        new GameObject("Main Camera", typeof(Camera), typeof(PSXExample_CameraMovement)).transform.position = new Vector3(0, 1, -10);
        GameObject orb = new GameObject("SpookyOrb", typeof(SpookyOrbFloat));
        // MinHeight 1, MaxHeight 2 and RotationSpeed 45 are private, so they are set by name.
        SetField(orb.GetComponent<SpookyOrbFloat>(), "MinHeight", 1f);
        SetField(orb.GetComponent<SpookyOrbFloat>(), "MaxHeight", 2f);
        SetField(orb.GetComponent<SpookyOrbFloat>(), "RotationSpeed", 45f);
        GameObject wheel = new GameObject("Wheel", typeof(Rigidbody), typeof(Renderer), typeof(ExampleWheelController));
        wheel.GetComponent<ExampleWheelController>().acceleration = 20f;
        // The wheel's own Renderer serves as its motionVectorRenderer, whose material floats show
        // prints.
        wheel.GetComponent<ExampleWheelController>().motionVectorRenderer = wheel.GetComponent<Renderer>();
        new GameObject("Lighthouse", typeof(Lighthouse));
    }

    private static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // Every object made here gets a RectTransform, so show prints "at=" for it rather than
        // world position and rotation.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        // Objects asked to be inactive are deactivated at once, so their children count as
        // inactive in the hierarchy.
        go.SetActive(active);
        return go;
    }

    private static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Ui(name, parent, active).AddComponent<T>();
    }

    private static TMP_Text Text(string name, Transform parent, string text = "")
    {
        TMP_Text t = Ui<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    private static Image Image(string name, Transform parent)
    {
        return Ui<Image>(name, parent);
    }

    /// <summary>A button, with the listener that the Unity scene would wire in its editor.</summary>
    private static Button Button(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        Button button = Ui<Button>(name, parent, active);
        // Every button also gets an Image.
        button.gameObject.AddComponent<Image>();
        if (onClick != null)
        {
            // A persistent listener, as an OnClick entry set in the editor would be; a null
            // onClick leaves the button without one.
            button.onClick.AddPersistentListener(onClick);
        }
        return button;
    }

    private static Sprite[] Sprites(string field, int count)
    {
        return Many(field, count, n => new Sprite { name = n });
    }

    /// <summary>An array field's items, each named Field[i].</summary>
    private static T[] Many<T>(string field, int count, Func<string, T> make)
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
        {
            // Names take the form "field[i]", e.g. "Dices[3]"; Game and Pieces read the digit back
            // from these names.
            items[i] = make(field + "[" + i + "]");
        }
        return items;
    }

    /// <summary>Sets a private [SerializeField] field by its name, as the engine's serialization does.</summary>
    private static void SetField(object target, string field, object value)
    {
        // The lookup covers only non-public instance fields, so a private field declared on a base
        // class is not found.
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }
}
