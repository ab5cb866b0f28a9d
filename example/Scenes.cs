using System.Reflection;
using Cinemachine;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.VFX;

/// <summary>
/// The game's three scenes and its prefabs, built in code with the project's own components wired as
/// the scene files wire them: 0 boot, 1 lobby, 2 arena.
/// </summary>
public static class Scenes
{
    private static GameObject s_playerEntry, s_bullet;

    public static void Register()
    {
        s_playerEntry = Engine.Prefab("PlayerEntry", PlayerEntry);
        s_bullet = Engine.Prefab("Bullet", Bullet);
        Engine.RegisterResource(Engine.Prefab("RollerBot", RollerBot));
        Engine.RegisterScene(0, Boot);
        Engine.RegisterScene(1, Lobby);
        Engine.RegisterScene(2, Arena);
    }

    /// <summary>Sets a private serialized field, as the serializer does from a scene file.</summary>
    public static void Serialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);

    private static T Add<T>(string name, Transform parent = null, string tag = "Untagged") where T : Component =>
        Node(name, parent, default, tag).gameObject.AddComponent<T>();

    private static Transform Node(string name, Transform parent, Vector3 localPosition = default, string tag = "Untagged")
    {
        var t = new GameObject(name) { tag = tag }.transform;
        t.SetParent(parent, false);
        t.localPosition = localPosition;
        return t;
    }

    public static void Boot()
    {
        var load = Add<InitialLoad>("InitialLoad");
        load.loadingBar = Add<Slider>("LoadingBar", load.transform);
    }

    public static void Lobby()
    {
        var network = Add<InitializeNetwork>("Lobby");
        var lobby = network.gameObject;
        var panel = lobby.AddComponent<TempPanelBehavior>();
        lobby.AddComponent<PhotonView>();
        var ready = lobby.AddComponent<ReadyUp>();
        var sounds = lobby.AddComponent<InterfaceSounds>();
        (sounds.NewPlayer, sounds.NewReady, sounds.CountDown) =
            (new AudioClip { name = "NewPlayer" }, new AudioClip { name = "NewReady" }, new AudioClip { name = "CountDown" });

        var main = Node("Main", lobby.transform);
        var getName = Node("GetName", lobby.transform);
        panel.panels.AddRange(new[] { main.gameObject, getName.gameObject });
        panel.backgroundSprite = Add<Image>("Background", lobby.transform);
        panel.inputPlayerName = Add<TMP_InputField>("NameField", getName);
        panel.buttonConfirmName = Add<Button>("ConfirmName", getName);
        panel.textNametag = Add<TextMeshProUGUI>("Nametag", main);
        panel.assetCache.statusIcon = Add<Image>("StatusIcon", main);
        (panel.assetCache.initial, panel.assetCache.connecting, panel.assetCache.joiningRoom, panel.assetCache.ready,
            panel.assetCache.bad) = (new Color(0.5f, 0.5f, 0.5f), new Color(1, 1, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 0, 0));
        var roomElements = Node("RoomElements", main);
        roomElements.gameObject.SetActive(false);
        panel.roomElements = roomElements.gameObject;
        panel.toggleReady = Add<Toggle>("ReadyToggle", roomElements);
        panel.countDownText = Add<Text>("CountDown", roomElements);
        panel.playerListTransform = Node("PlayerList", roomElements);
        panel.playerEntry = s_playerEntry;

        panel.inputPlayerName.onValueChanged.AddListener(_ => panel.InputUpdated());
        panel.buttonConfirmName.onClick.AddListener(panel.SetNameFromInput);
        panel.toggleReady.onValueChanged.AddListener(ready.ToggleReady);
        network.updatePanelStatus.AddListener(panel.SetStatus);
        network.getName.AddListener(panel.RequestName);
        network.setNametag.AddListener(panel.SetNametag);
        network.updatePlayerList.AddListener(panel.UpdatePlayerlist);
        network.audioNewPlayer.AddListener(sounds.Audio_NewPlayer);
        ready.playerReady.AddListener(panel.SetReadyUp);
        panel.audioOnReady.AddListener(sounds.Audio_NewReady);
        panel.CountDownTrigger.AddListener(sounds.Audio_CountDown);
    }

    private static void PlayerEntry(GameObject go)
    {
        var entry = go.AddComponent<PlayerEntry>();
        entry.background = go.AddComponent<Image>();
        entry.text_nameDisplay = Add<TextMeshProUGUI>("Name", go.transform);
        entry.ui_HostStatus = Add<Image>("Host", go.transform);
        (entry.rdy_Color, entry.not_Color) = (new Color(0, 1, 0), new Color(0.3f, 0.3f, 0.3f));
    }

    public static void Arena()
    {
        var target = Add<GenericTarget>("Target", null, "Target");
        target.transform.position = new Vector3(0, 1, 20);
        target.gameObject.AddComponent<SphereCollider>().radius = 1;
        Add<MeshRenderer>("TargetMesh", target.transform, "DamageFlash");
        target.OnDamaged.AddListener(target.DamageFlash);
        var camera = Add<Camera>("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 10, -4);
        camera.transform.LookAt(target.transform);

        var blue = Node("BlueSpawn", null, new Vector3(0, 0, 0));
        var red = Node("RedSpawn", null, new Vector3(0, 0, 40));
        Add<HideSpawn>("HideSpawn").playerSpawns = new[] { blue.gameObject, red.gameObject };
        var spawn = Add<PlayerSpawn>("PlayerSpawn");
        (spawn.blueSpawn, spawn.redSpawn) = (blue, red);
        spawn.targetGroup = Add<CinemachineTargetGroup>("TargetGroup");

        var teams = Add<PhotonView>("Teams").gameObject;
        var manager = teams.AddComponent<TeamManager>();
        var join = teams.AddComponent<TeamJoinController>();
        var teamUI = teams.AddComponent<TeamUI>();
        (join.teamManager, teamUI.teamManager, teamUI.UIContainer) = (manager, manager, teams);
        teamUI.BlueList = Add<TextMeshProUGUI>("BlueList", teams.transform);
        teamUI.RedList = Add<TextMeshProUGUI>("RedList", teams.transform);

        var machine = Add<InGameStateMachine>("StateMachine");
        var chooseTeam = Add<InGameState>("ChooseTeam", machine.transform);
        var spawnIn = Add<InGameState>("SpawnIn", machine.transform);
        machine.states.AddRange(new[] { chooseTeam, spawnIn });
        chooseTeam.eventStart.AddListener(manager.FetchMaxPlayers);
        chooseTeam.eventStart.AddListener(join.Join);
        spawnIn.eventStart.AddListener(spawn.SpawnIn);
        manager.BeginRedTeam.AddListener(teamUI.UpdateList);
        manager.FinishedTeams.AddListener(teamUI.UpdateList);
        manager.FinishedTeams.AddListener(() => machine.SetState(spawnIn));

        var director = Add<CanvasGroup>("UI_Director").gameObject.AddComponent<UI_Director>();
        director.blackFade.imageBlack = Add<Image>("Black", director.transform);
        director.blurRenderer = Add<Image>("Blur", director.transform);
        (director.TimeFromBlack, director.TimeFromBlur) = (1, 1);
    }

    private static void RollerBot(GameObject bot)
    {
        bot.AddComponent<PhotonView>();
        var wheel = Add<Rigidbody>("Wheel", bot.transform);
        var body = Node("Body", bot.transform);
        var turret = Node("Turret", body, new Vector3(0, 0.5f, 0));
        var pivot = Node("Pivot", turret);
        var muzzle = Node("Muzzle", pivot, new Vector3(0, 0, 0.8f));
        var camTarget = Node("CameraTarget", bot.transform, default, "Camera_Target");
        var crosshair = Add<PhotonView>("Crosshair", bot.transform, "Crosshair");
        crosshair.gameObject.AddComponent<DroneReticle>();
        var ui = Node("UI", bot.transform);
        var nameplate = Add<TextMeshPro>("Nameplate", ui);
        nameplate.gameObject.AddComponent<PostSpawn_LookAttach>();

        var move = bot.AddComponent<DroneMovement>();
        (move.wheel, move.wheelRigidBody, move.rootBody, move.camTarget, move.playerUI, move.jumpForcePoint) =
            (wheel.gameObject, wheel, body, camTarget, ui, wheel.transform);
        (move.movementSpeed, move.brakingForce, move.jumpForce) = (5, 1, 5);
        (move.bulletPrefab, move.spawningTransform, move.flareIntensity) = (s_bullet, muzzle, 5);
        (move.clip.maxReloadTime, move.clip.maxDelayTime) = (1.5f, 0.25f);
        var aim = move.gunRotation;
        (aim.crosshair, aim._turnSpeed, aim._parentTransform, aim.pivotTransform, aim._bulletSpawnOrigin) =
            (crosshair.transform, 10, turret, pivot, muzzle);
        (move.bulletProperties.launchParameters.speed, move.bulletProperties.damageUnit.impactDamage) = (20, 4);
        move.shootFlare.barrelFlare = muzzle.gameObject.AddComponent<LensFlareComponentSRP>();

        var dissolve = bot.AddComponent<DroneMaterial>();
        dissolve._droneMaterials = new Renderer[] { body.gameObject.AddComponent<MeshRenderer>() };
        (dissolve.timeMultipier, dissolve.spawnEffect, dissolve.spawnLight) =
            (1, body.gameObject.AddComponent<VisualEffect>(), Add<Light>("SpawnLight", bot.transform));
        bot.AddComponent<DroneNetPlayer>().ownerNameplate = nameplate;
        var weaponUI = bot.AddComponent<DroneWeaponUI>();
        (weaponUI.rendererAmmo, weaponUI.rendererReload, weaponUI.rendererDelay) =
            (Add<MeshRenderer>("Ammo", ui), Add<MeshRenderer>("Reload", ui), Add<MeshRenderer>("Delay", ui));
        move.sendUI.AddListener(weaponUI.GetClipInfo);
    }

    private static void Bullet(GameObject bullet)
    {
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<SphereCollider>().radius = 0.1f;
        bullet.AddComponent<Bullet>().HitPrefab = Engine.Prefab("HitEffect", hit => hit.AddComponent<DestroyOnFinished>().SecondsLeft = 1);
    }
}
