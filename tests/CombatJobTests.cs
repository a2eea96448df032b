// The combat jobs of issue 14 (fire, fire mode, reload, switch, aim, grenade, death, scoreboard, XP), typed into the console as a player would.
using System.Linq;
using FPS;
using Player;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class CombatJobTests : GameTest
{
    static PlayerController Me { get { return NetworkManager.inst.myPlayer; } }
    /// <summary>
    /// The player's active firearm, cast from the active weapon by the player class.
    /// </summary>
    static FireArmPlayer Gun { get { return Me.GetActFirearm; } }
    /// <summary>
    /// Shown as "magazine / reserve", for example "31 / 192".
    /// </summary>
    static string Ammo { get { return TextAt("UI/Hud/Ammo"); } }

    // An Objective game as Axis of that class, spawned at the Axis base.
    static void Spawn(string cls)
    {
        EnterGame(GamemodeType.Objective);
        // The class is picked before respawning, since the later tests expect each class's weapon
        // from the start.
        Run("click UI/ChooseTeam/Axis", "click UI/InGameMenu/Class", "click UI/ChooseClass/" + cls, "click UI/InGameMenu/Respawn", "frames 2",
            "click UI/Respawn/Objective/Buttons/RespawnButton(Clone)", "frames 5");
    }

    static AI.AIController AddBot()
    {
        Run("call AIMgr AIMgr.CreateAI Allies Rifleman", "wait 1");
        // A new bot is appended, so Last() is the one just created.
        return AIMgr.inst._aiList.Last();
    }

    // Turns the player toward the target, lets the weapon's sway settle, turns again and fires once.
    static void ShootAt(Transform target)
    {
        // Facing, waiting 50 frames and facing again aims from where the weapon rests after its
        // sway has settled.
        Face(target);
        Run("frames 50");
        Face(target);
        Run("key Fire1", "frames 15");
    }

    static void Face(Transform target)
    {
        // Measured from the weapon's alignment transform, not the player's origin.
        Vector3 d = target.position - Gun.actAllignrot.transform.position;
        // The y component is dropped, so only the player's yaw turns and it stays upright.
        Me.transform.rotation = Quaternion.LookRotation(new Vector3(d.x, 0f, d.z));
    }

    static bool Shown(string path) { GameObject go = GameConsole.FindPath(path); return go != null && go.activeInHierarchy; }

    [Fact]
    public void Fire1ShootsABulletThatHurtsAnEnemyAndMarksAWall()
    {
        Spawn("Assault");
        AI.AIController bot = AddBot();
        Run("key Fire1", "frames 1");
        // One shot takes the magazine from 32 to 31. The reserve of 192 is untouched.
        Assert.Equal(31, Gun._actMagAmmo);
        Assert.Equal("31 / 192", Ammo);
        Vector3 from = GameConsole.FindPath("Bullet(Clone)").transform.position;
        Run("frames 1");
        // The bullet must cover more than 5 in a single frame.
        Assert.True((GameConsole.FindPath("Bullet(Clone)").transform.position - from).magnitude > 5f);
        // 0.2 s after the shot the bullet has fallen 0.5 * g * t² below its line of fire.
        Projectile bullet = GameConsole.FindPath("Bullet(Clone)").GetComponent<Projectile>();
        Run("frames 9");
        Vector3 line = from + bullet.velocity.normalized * (bullet.muzzleVelocity * 0.2f);
        // Ten frames after from was read: 0.5 * 9.81 * 0.04 ≈ 0.196, compared to two decimal
        // places.
        Assert.Equal(0.5f * 9.81f * 0.04f, line.y - bullet.transform.position.y, 2);

        ShootAt(bot.transform);
        // One hit takes the bot from 100 to 75.
        Assert.Equal(75f, bot.GetComponent<CharVitality>().curHealth);
        Assert.True(UIManager.inst._Hud.hitIndicatorImage.rendererAlpha > 0f);
        Assert.True(Shown("ImpactCharacter(Clone)"));

        ShootAt(GameConsole.FindPath("Wall").transform);
        Assert.True(Shown("ImpactConcrete(Clone)"));
        Assert.True(Shown("BulletHole(Clone)"));
    }

    [Fact]
    public void AnEmptyMagazineDoesNotFire()
    {
        Spawn("Assault");
        // Empties the magazine directly instead of firing 32 rounds.
        Gun._actMagAmmo = 0;
        Run("key Fire1", "frames 2");
        Assert.Equal(0, Gun._actMagAmmo);
        Assert.Null(GameConsole.FindPath("Bullet(Clone)"));
    }

    [Fact]
    public void VSwitchesTheFireModeAndAutoFiresWhileFire1IsHeld()
    {
        Spawn("Assault");
        // In the starting mode, holding Fire1 for 20 frames fires once: 32 to 31.
        Run("key Fire1 20", "frames 20");
        Assert.Equal(31, Gun._actMagAmmo);

        Run("key V", "frames 1");
        Assert.Equal(FireMode.Auto, Gun._actFireMode);
        Assert.Equal("Auto", TextAt("UI/Hud/FireMode"));
        Run("key Fire1 20", "frames 20");
        // In Auto, the same 20-frame hold fires three rounds: 31 to 28.
        Assert.Equal(28, Gun._actMagAmmo);

        Run("key V", "frames 1");
        Assert.Equal("Semi", TextAt("UI/Hud/FireMode"));
    }

    [Fact]
    public void RRefillsTheMagazineFromTheReserveWhenTheReloadEnds()
    {
        Spawn("Assault");
        Run("key Fire1", "frames 10", "key Fire1", "frames 10", "key R", "frames 10");
        Assert.True(Gun._isReloading);
        // While the reload runs, the counts still show the two spent rounds: 30 in the magazine,
        // 192 in reserve.
        Assert.Equal("30 / 192", Ammo);

        Run("wait 2");
        Assert.False(Gun._isReloading);
        // Only the two missing rounds come from the reserve: 30 + 2 = 32, and 192 - 2 = 190.
        Assert.Equal("32 / 190", Ammo);
    }

    [Fact]
    public void AReloadTakesWhatTheReserveHasAndNothingWithoutIt()
    {
        Spawn("Assault");
        Run("key Fire1", "frames 10", "key Fire1", "frames 10", "key Fire1", "frames 10");
        // After three shots the magazine holds 29. The reserve is cut to 2, fewer than the 3
        // missing.
        Me.equipMgr.SetAmmo(AmmoType.Rifle, 2);
        Run("key R", "wait 2.2");
        Assert.Equal(31, Gun._actMagAmmo);
        // The reload takes the whole reserve: 29 + 2 = 31, leaving 0.
        Assert.Equal(0, Me.equipMgr._ammoDict[AmmoType.Rifle]);

        Run("key R", "frames 2");
        // With nothing in reserve, R does not start a reload.
        Assert.False(Gun._isReloading);
    }

    [Fact]
    public void TheBoltActionRifleCyclesItsBoltAfterEachShot()
    {
        Spawn("Rifleman");
        FireArmPlayerBoltAction rifle = (FireArmPlayerBoltAction)Gun;
        Run("key Fire1", "wait 0.5");
        Assert.True(rifle.isBoltReloading);
        Run("key Fire1", "frames 2");
        // The first shot took the magazine from 5 to 4. The second press, made while the bolt
        // cycles, fires nothing.
        Assert.Equal(4, rifle._actMagAmmo);
        // No aiming while the bolt cycles; once the rifle is back at rest, Fire2 aims again.
        Run("key Fire2 40", "frames 40");
        Assert.True(rifle.isBoltReloading);
        Assert.False(Me.isAiming);

        Run("wait 1");
        Assert.False(rifle.isBoltReloading);
        Run("key Fire1", "frames 2");
        // Once the bolt is at rest a shot fires again: 4 to 3, with 30 in reserve.
        Assert.Equal("3 / 30", Ammo);
        Run("wait 3", "key Fire2 5", "frames 5");
        Assert.True(Me.isAiming);
    }

    [Fact]
    public void RWhileTheBoltCyclesReloadsOnceTheBoltHasEnded()
    {
        Spawn("Rifleman");
        Run("key Fire1", "frames 25", "key R", "wait 4");
        Assert.False(Gun._isReloading);
        // R pressed during the bolt cycle still reloads afterwards: one round moves from the
        // reserve, so 30 becomes 29 and 4 becomes 5.
        Assert.Equal("5 / 29", Ammo);
        Run("key Fire1", "frames 2");
        Assert.Equal("4 / 29", Ammo);
    }

    [Fact]
    public void NumberKeysHolsterTheWeaponAndDrawTheSlotsOne()
    {
        Spawn("Assault");
        Weapon mp40 = Me.activeWeapon;
        Run("key 2", "frames 5");
        // The old weapon's Holster animator flag is set first, and the player counts as changing
        // weapons until the draw completes.
        Assert.True(mp40._anim.GetBool("Holster"));
        Assert.True(Me.isWeaponChanging);
        Run("wait 2");
        Assert.Equal("Pistol", Me.activeWeapon.name);
        Assert.False(mp40.gameObject.activeSelf);
        // Slot 2 holds the pistol, with its own counts of 8 and 48.
        Assert.Equal("8 / 48", Ammo);

        Run("key 3", "wait 2");
        Assert.Equal("Grenade", Me.activeWeapon.name);
        // The grenade shows a single count, not a magazine and reserve.
        Assert.Equal("4", Ammo);
    }

    [Fact]
    public void Fire2AimsAndLeftControlZoomsWhileAiming()
    {
        Spawn("Assault");
        Camera cam = Me.mainCam;
        WDragRotation drag = Me.GetComponentInChildren<WDragRotation>();
        float fov = cam.fieldOfView;
        // Fire2 is held for 200 frames, but the checks come after 60, while it is still held.
        Run("key Fire2 200", "frames 60");
        Assert.True(Me.isAiming);
        Assert.True(Me.GetComponentInChildren<TiltShift>().enabled);
        // Aiming lowers the weapon drag's maximum to 5.
        Assert.Equal(5f, drag.maxMoveAmount);
        // While aiming, every active image of the 3D HUD fades to alpha 0.3.
        Assert.All(GameConsole.FindPath("UI/Hud/Objective/ThreeDHud").GetComponentsInChildren<Image>(false), i => Assert.Equal(0.3f, i.color.a));

        Run("key LeftControl 100", "frames 80");
        // The zoom narrows the field of view to 90 percent; for example, 60 becomes 54.
        Assert.Equal(fov * 0.9f, cam.fieldOfView, 3);

        // 60 + 80 + 80 = 220 frames is past the 200-frame hold of Fire2. Aiming ends, and the
        // original field of view is restored.
        Run("frames 80");
        Assert.False(Me.isAiming);
        Assert.Equal(fov, cam.fieldOfView, 3);
    }

    [Fact]
    public void AGrenadeExplodesAfterItsCountdownAndTheNextIsReadiedByTheReload()
    {
        Spawn("Assault");
        Run("key 3", "wait 2.5", "key Fire1", "wait 0.6");
        Assert.NotNull(GameConsole.FindPath("Grenade(Clone)"));
        // Throwing takes the count from 4 to 3.
        Assert.Equal("3", Ammo);
        Run("key Fire1", "frames 2");
        // A second press right after the throw does not throw again.
        Assert.Equal("3", Ammo);

        Run("wait 4");
        Assert.Null(GameConsole.FindPath("Grenade(Clone)"));
        Assert.True(Shown("Explosion(Clone)"));
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "Explosion");
        // The grenade thrown from the player's own position costs them 40 health: 100 to 60.
        Assert.Equal(60f, Me.GetComponent<CharVitality>().curHealth);

        Run("key Fire1", "wait 0.6");
        // After the reload readies the next grenade, a throw works again: 3 to 2.
        Assert.Equal("2", Ammo);
    }

    /// <summary>
    /// Joins the Text0, Text1 and Text2 children with single spaces, in that order.
    /// </summary>
    static string Row(string path) { return string.Join(" ", new[] { "0", "1", "2" }.Select(i => TextAt(path + "/Text" + i))); }

    // Steps behind a new bot, out of its sight, and shoots it until it dies; a hit bot runs for cover, so the player follows it.
    static AI.AIController KillABot(AI.AIController bot)
    {
        // At most 12 attempts. Each attempt moves the player 15 behind the bot's current facing,
        // so the player follows the bot wherever it fled.
        for (int i = 0; i < 12 && bot.isAlive; i++)
        {
            // The position is reset before every shot because the bot moves after each hit.
            Me.transform.position = bot.transform.position - bot.transform.forward * 15f;
            ShootAt(bot.transform);
        }
        return bot;
    }

    [Fact]
    public void KillingABotDropsItsRagdollCountsTheKillAndReportsIt()
    {
        Spawn("Assault");
        AI.AIController bot = KillABot(AddBot());
        Assert.False(bot.isAlive);
        Assert.True(Shown("Ragdoll(Clone)"));
        Assert.Equal(1, bot.stats.deathCount);
        Assert.Equal(1, Me.stats.killCount);
        Assert.True(Shown("UI/Hud/Killfeed/KillfeedMessage(Clone)"));
        // The killfeed row's Killer, What and Killed texts are joined with spaces.
        Assert.Equal("Alice killed " + bot._name, string.Join(" ", new[] { "Killer", "What", "Killed" }.Select(t => TextAt("UI/Hud/Killfeed/KillfeedMessage(Clone)/" + t))));
        Assert.Equal("You killed " + bot._name, Row("UI/PersonalInfo/Messages/PersonalInfoMsg(Clone)"));
    }

    [Fact]
    public void KilledByABotThePlayerSeesTheDeathCamAndTheCountdownThenRespawns()
    {
        Spawn("Assault");
        AI.AIController bot = AddBot();
        Run("wait 3");
        // Ten in front of the bot, inside its view, so the bot gets the kill.
        Me.transform.position = bot.transform.position + bot.transform.forward * 10f;
        Run("wait 10");
        Assert.False(Me.isAlive);
        Assert.Equal(1, Me.stats.deathCount);
        Assert.Equal(1, bot.stats.killCount);
        Assert.True(Shown("Ragdoll(Clone)"));
        Assert.True(Shown("DeathCam"));
        Assert.Equal("Killed by " + bot._name, Row("UI/PersonalInfo/Messages/PersonalInfoMsg(Clone)"));
        Assert.True(UIManager.inst._inGameMenu.enabled);
        // The respawn countdown is still running.
        Assert.True(SpwanController.inst.TimeToRespwan > 0f);

        // Ten more seconds lets the countdown run out before respawning.
        Run("wait 10", "click UI/InGameMenu/Respawn", "frames 2", "click UI/Respawn/Objective/Buttons/RespawnButton(Clone)", "frames 2");
        Assert.True(Me.isAlive);
        Assert.Equal(100f, Me.GetComponent<CharVitality>().curHealth);
        Assert.False(Shown("DeathCam"));
    }

    [Fact]
    public void TheSuicideButtonKillsThePlayer()
    {
        Spawn("Assault");
        Run("key Tab", "frames 2", "click UI/InGameMenu/Suicide", "frames 2");
        Assert.False(Me.isAlive);
        Assert.Equal(1, Me.stats.deathCount);
        Assert.True(Shown("DeathCam"));
        Assert.True(Shown("UI/InGameMenu/Respawn"));
    }

    [Fact]
    public void F1ShowsEachSidesCharactersWithKillsAndDeaths()
    {
        Spawn("Assault");
        AI.AIController bot = AddBot();
        Run("key F1", "frames 1");
        Assert.Equal("Alice[GM]", TextAt("UI/Scoreboard/Axis/ScoreEntry(Clone)/Name"));
        // The local player's row is the one coloured green.
        Assert.Equal(Color.green, GameConsole.FindPath("UI/Scoreboard/Axis/ScoreEntry(Clone)").GetComponent<Image>().color);
        Assert.Equal(bot._name, TextAt("UI/Scoreboard/Allies/ScoreEntry(Clone)/Name"));
        Assert.Equal("0", TextAt("UI/Scoreboard/Allies/ScoreEntry(Clone)/Deaths"));

        GameObject row = GameConsole.FindPath("UI/Scoreboard/Allies/ScoreEntry(Clone)");
        KillABot(bot);
        // The scoreboard row is destroyed when the bot dies, so a fresh lookup is needed
        // afterwards.
        Assert.False(row);
        // F1 is pressed twice, closing and reopening the scoreboard so it rebuilds with the new
        // counts.
        Run("key F1", "frames 2", "key F1", "frames 1");
        Assert.Equal("1", TextAt("UI/Scoreboard/Allies/ScoreEntry(Clone)/Deaths"));
        Assert.Equal("1", TextAt("UI/Scoreboard/Axis/ScoreEntry(Clone)/Kills"));
    }

    [Fact]
    public void AnAccountsKillEarnsFiveXpOnTheServer()
    {
        // Started before logging in, so the registration and login reach the server.
        StartAccounts();
        Run("type UI/Login/UserName Alice", "call GameMaster/InternetCalls InternetCalls.DoRegister alice pw Alice", "frames 2",
            "call GameMaster/InternetCalls InternetCalls.DoLogin alice pw", "frames 3");
        Spawn("Assault");
        KillABot(AddBot());
        Assert.Equal("Enemy killed + 5 XP", Row("UI/PersonalInfo/Messages/PersonalInfoMsg(Clone)#2"));
        Run("call GameMaster/InternetCalls InternetCalls.GetXP alice", "frames 3");
        // One kill earns 5 XP on the server, and GetXP copies that into PlayerPrefs.
        Assert.Equal(5, PlayerPrefs.GetInt("XP"));
    }
}
