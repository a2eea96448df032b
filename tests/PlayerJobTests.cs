// The player jobs of issue 12 (loadout, spawn, move, look), typed into the console as a player would.
using System.Linq;
using FPS;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerJobTests : GameTest
{
    /// <summary>
    /// Read again on every use, so after a respawn it returns whatever NetworkManager currently
    /// holds as the local player.
    /// </summary>
    static PlayerController Me { get { return NetworkManager.inst.myPlayer; } }

    static string[] ListedWeapons()
    {
        // GetComponentsInChildren without includeInactive skips inactive buttons, so only the
        // weapons on show are listed, in hierarchy order.
        return UIManager.inst._Loadout.weaponButtonParent.GetComponentsInChildren<LoadOutButton_Weapon>().Select(b => b.textComp.text).ToArray();
    }

    static void SpawnTD(string side)
    {
        EnterGame(GamemodeType.TeamDeathmatch);
        Run("click UI/ChooseTeam/" + side, "click UI/InGameMenu/Respawn", "click UI/Respawn/TeamDeathmatch/Respawn", "frames 5");
    }

    static float Travelled(params string[] lines)
    {
        Vector3 from = Me.transform.position;
        Run(lines);
        // Straight-line distance between start and end, so sideways and vertical movement also
        // count; standing still gives 0.
        return (Me.transform.position - from).magnitude;
    }

    [Fact]
    public void TheLoadoutListsTheClassAndSideWeaponsAndTheChoiceIsEquippedAtSpawn()
    {
        EnterGame(GamemodeType.Objective);
        // The Axis side and the Command class are chosen before the loadout opens, and the Main
        // slot then lists that class's two Axis weapons with MP40 preselected.
        Run("click UI/ChooseTeam/Axis", "click UI/InGameMenu/Class", "click UI/ChooseClass/Command",
            "click UI/InGameMenu/Loadout", "click UI/LoadoutSlots/Main", "frames 2");
        Assert.Equal(new[] { "MP40", "Kar98" }, ListedWeapons());
        Assert.Equal("MP40", TextAt("UI/LoadoutSlots/Main/Text"));

        // #2 addresses the second weapon button, Kar98; opening the Secondary slot afterwards must
        // leave Main on Kar98.
        Run("click UI/Loadout/Weapons/WeaponButton(Clone)#2", "click UI/LoadoutSlots/Secondary", "frames 2");
        Assert.Equal(new[] { "Pistol" }, ListedWeapons());
        Assert.Equal("Kar98", TextAt("UI/LoadoutSlots/Main/Text"));

        Run("click UI/InGameMenu/Respawn", "click UI/Respawn/Objective/Buttons/RespawnButton(Clone)", "frames 2");
        Assert.Equal("Kar98", Me.equipMgr.GetWeaponInSlot(SlotType.Main).name);
        Assert.Equal("Kar98", Me.activeWeapon.name);
    }

    [Fact]
    public void TheLoadoutListIsRebuiltWhenTheSideChanges()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "click UI/InGameMenu/Loadout", "click UI/LoadoutSlots/Main", "frames 2");
        // With no class chosen, only Kar98 is listed for Axis; after the switch to Allies the list
        // is rebuilt to Springfield and the slot takes it.
        Assert.Equal(new[] { "Kar98" }, ListedWeapons());

        Run("click UI/InGameMenu/Team", "click UI/ChooseTeam/Allies", "frames 2");
        Assert.Equal(new[] { "Springfield" }, ListedWeapons());
        Assert.Equal("Springfield", TextAt("UI/LoadoutSlots/Main/Text"));
    }

    [Fact]
    public void RespawningInObjectivePlacesThePlayerAtAnOwnedAreaReadyToFight()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "click UI/InGameMenu/Respawn", "frames 1");
        Assert.Equal("AxisBase", TextAt("UI/Respawn/Objective/Buttons/RespawnButton(Clone)/Text"));
        // Only buttons named RespawnButton(Clone) are counted, so other buttons on the respawn
        // screen do not affect the single-area check.
        Assert.Single(UIManager.inst._respwan.GetComponentsInChildren<Button>(), b => b.name == "RespawnButton(Clone)");

        Run("click UI/Respawn/Objective/Buttons/RespawnButton(Clone)", "frames 60");
        SpwanPoint[] points = GameConsole.FindPath("GamemodeManager/Objective/AxisBase").transform.GetComponentsInChildren<SpwanPoint>();
        Vector3 at = Me.transform.position;
        // Only x and z are compared, within 0.01, since the height may change over the 60 frames
        // while the player settles on the ground.
        Assert.Contains(points, p => Mathf.Abs(p.transform.position.x - at.x) < 0.01f && Mathf.Abs(p.transform.position.z - at.z) < 0.01f);
        Assert.True(Me.GetComponent<CharacterController>().isGrounded);
        Assert.True(Me.isAlive);
        Assert.Equal(100f, Me.GetComponent<CharVitality>().curHealth);
        Assert.Equal(5, Me.activeWeapon._actMagAmmo);
        Assert.Equal("5 / 30", TextAt("UI/Hud/Ammo"));
        Assert.Equal("100", TextAt("UI/Hud/Health"));
        Assert.Equal("Semi", TextAt("UI/Hud/FireMode"));
        Assert.Matches(@"^[0-9]+:[0-5][0-9]$", TextAt("UI/Hud/Time"));
    }

    [Fact]
    public void TeamDeathmatchOffersTheRespawnButtonOnlyAfterTheCountdown()
    {
        SpawnTD("Allies");
        Assert.Contains(GameConsole.FindPath("GamemodeManager/TeamDeathmatch").transform.GetComponentsInChildren<SpwanPoint>(),
            p => p.side == Side.Allies && p.transform.position == Me.transform.position);

        // Tab opens the in-game menu so Suicide can be clicked; after the death the TeamDeathmatch
        // respawn button stays inactive until the ten-second wait.
        Run("key Tab", "frames 2", "click UI/InGameMenu/Suicide", "click UI/InGameMenu/Respawn", "frames 1");
        Assert.False(Me.isAlive);
        Assert.False(GameConsole.FindPath("UI/Respawn/TeamDeathmatch/Respawn").activeSelf);
        Run("wait 10");
        Run("click UI/Respawn/TeamDeathmatch/Respawn", "frames 2");
        Assert.True(Me.isAlive);
    }

    [Fact]
    public void TheMovementKeysWalkRunCrouchGoProneAndJump()
    {
        SpawnTD("Axis");
        // Walking forward for 50 frames covers 3 units and sprinting covers 6, twice as far;
        // crouched it is 1.5 and prone 1, each within 0.2.
        Assert.Equal(3f, Travelled("axis Vertical 1 50", "frames 50"), 0.2f);
        Assert.Equal(6f, Travelled("axis Vertical 1 50", "key LeftShift 50", "frames 50"), 0.2f);
        Assert.Equal(Character.MovementState.Runn, Me.CharState.actMovementState);
        Run("frames 2");
        Assert.Equal(Character.MovementState.WalkNormal, Me.CharState.actMovementState);

        Assert.Equal(1.5f, Travelled("key C", "axis Vertical 1 50", "frames 50"), 0.2f);
        Assert.Equal(Character.Stance.Crouch, Me.CharState.actStance);
        Assert.Equal(1f, Me.GetComponent<CharacterController>().height);
        Assert.Equal(1f, Travelled("key Y", "axis Vertical 1 50", "frames 50"), 0.2f);
        Assert.Equal(Character.Stance.Lay, Me.CharState.actStance);

        // The second Y leaves prone; ten frames after Jump the player stands above 0.3, and fifty
        // frames later it is back at height 0 and grounded.
        Run("key Y", "frames 1", "key Jump", "frames 10");
        Assert.Equal(Character.Stance.Stand, Me.CharState.actStance);
        Assert.True(Me.transform.position.y > 0.3f);
        Run("frames 50");
        Assert.Equal(0f, Me.transform.position.y, 0.02f);
        Assert.True(Me.GetComponent<CharacterController>().isGrounded);
    }

    [Fact]
    public void NoJumpWhileProneAndNoMovingWhileTheMenuIsOpen()
    {
        SpawnTD("Axis");
        Run("key Y", "frames 1", "key Jump", "frames 10");
        Assert.Equal(0f, Me.transform.position.y, 0.02f);
        // Y stands the player up first, so the zero distance with Tab's menu open comes from the
        // menu and not from being prone.
        Assert.Equal(0f, Travelled("key Y", "key Tab", "frames 1", "axis Vertical 1 50", "frames 50"), 0.02f);
    }

    [Fact]
    public void TheMouseTurnsCharacterAndCameraClampedPerStanceWithTheOptionsSensitivity()
    {
        SpawnTD("Axis");
        Transform cam = Me.mainCam.transform;
        Run("axis \"Mouse X\" 1 50", "axis \"Mouse Y\" 1 50", "frames 50");
        // At the starting sensitivity, 50 frames of Mouse X at 1 turn the body 15 degrees, 0.3 per
        // frame; Mouse Y at 1 tilts the camera up to 345, that is −15.
        Assert.Equal(15f, Me.transform.localEulerAngles.y, 0.2f);
        Assert.Equal(345f, cam.localEulerAngles.x, 0.2f);
        // Mouse Y at −5 for 500 frames would tilt by 750 degrees but stops at 60 while standing;
        // when prone the limit is 20.
        Run("axis \"Mouse Y\" -5 500", "frames 500");
        Assert.Equal(60f, cam.localEulerAngles.x, 0.2f);
        Run("key Y", "axis \"Mouse Y\" -5 100", "frames 100");
        Assert.Equal(20f, cam.localEulerAngles.x, 0.2f);

        // With sensitivity 0.5 the same 50 frames of Mouse X add 75 degrees, five times the first
        // turn, so the yaw goes from 15 to 90.
        Run("call UI/Options UIOptions.Draw true", "call UI/Options/Sensitivity/Slider Slider.set_value 0.5", "frames 1",
            "call UI/Options UIOptions.Draw false", "axis \"Mouse X\" 1 50", "frames 50");
        Assert.Equal(90f, Me.transform.localEulerAngles.y, 0.2f);
    }
}
