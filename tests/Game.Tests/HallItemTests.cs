/*
 * Tests the hall's item screens by tapping their buttons, then reading the server's user record
 * and the client's data. xUnit builds a new instance for each test, so the constructor snapshots
 * the user's weapons, skills and persona slots before every test. Dispose writes them back and
 * reloads the hall, which lets tests grant weapons, skills or personas and edit slots freely. Row
 * finds a grid row by its shown text, and ids come from the catalogue so the checks follow its
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Core.GameData;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Switch persona, change a secondary weapon, change skill, the bag and the item tips, from the hall's buttons.
/// Each test gives the user what it needs; what the user owned is put back after it.
/// </summary>
public class HallItemTests : IDisposable
{
    const string WeaponPanel = "UICanvas/ViewLayer/ChangeWerponPanel(Clone)";
    const string TipItem = "UICanvas/TipLayer/WeaponTipsItem(Clone)";
    /// <summary>
    /// Snapshots of the server's user, taken in the constructor and restored in Dispose.
    /// </summary>
    readonly int[] weapons, skills;
    readonly Dictionary<int, int[]> personas;

    static User Me => State.Find(GameDataManager.Instance.UserId);

    public HallItemTests()
    {
        Play.ToHall();
        weapons = Me.Weapons.ToArray();
        skills = Me.Skills.ToArray();
        // Each slot array is cloned, so edits made in place to the user's arrays cannot reach the
        // snapshot.
        personas = Me.Personas.ToDictionary(p => p.Key, p => (int[])p.Value.Clone());
    }

    public void Dispose()
    {
        // Tests here only add weapons and skills, so intersecting with the snapshot drops exactly
        // what they added.
        Me.Weapons.IntersectWith(weapons);
        Me.Skills.IntersectWith(skills);
        // Cleared and refilled because the persona test removes one persona and adds another.
        Me.Personas.Clear();
        foreach (KeyValuePair<int, int[]> p in personas)
        {
            Me.Personas[p.Key] = p.Value;
        }
        Play.ReloadHall();
    }

    /// <summary>The row of a grid whose child at namePath shows this text.</summary>
    static Transform Row(string grid, string namePath, string text)
    {
        // First throws when no row matches; Contains lets a name wrapped in markup still match.
        return GameObject.Find(grid).transform.Cast<Transform>().First(r => r.Find(namePath).GetComponent<Text>().text.Contains(text));
    }

    [Fact]
    public void SwitchingPersonaSavesAnOwnedOneAndLocksOneNotOwned()
    {
        // Persona ids are treated as 1 to 5 wrapping. With start 5, next is 1, and next's own
        // next, 2, is taken away, so stepping right from next reaches a persona the user lacks.
        int start = GameDataManager.Instance.PersonaId, next = start % 5 + 1;
        Me.Personas.Remove(next % 5 + 1);
        // TryAdd keeps next's slots when the user already owns it.
        Me.Personas.TryAdd(next, new int[2]);

        // A swipe to the right over the persona, through the view's event trigger.
        EventTrigger swipe = GameObject.Find(Play.Hall + "imgCurPerson").GetComponent<EventTrigger>();
        // The pointer moves from x 100 to x 200 between down and up, a rightward swipe, which must
        // land on next.
        Input.MoveMouse(new Vector3(100, 300, 0));
        swipe.OnPointerDown(new PointerEventData(EventSystem.current));
        Input.MoveMouse(new Vector3(200, 300, 0));
        swipe.OnPointerUp(new PointerEventData(EventSystem.current));
        Play.Until(() => GameDataManager.Instance.PersonaId == next && Play.Tip() == "角色切换成功");
        Assert.Equal(next, Me.persona_id);

        Play.Tap(Play.Hall + "btnRightChange");
        Play.Until(() => GameObject.Find(Play.Hall + "imgCurPerson/imgLock") != null);
        // The refusal tip is the client's text for error code 1031, and neither side changes
        // persona.
        Assert.Equal(GameDataManager.Instance.errorCodeDic[1031], Play.Tip());
        Assert.Equal(next, GameDataManager.Instance.PersonaId);
        Assert.Equal(next, Me.persona_id);

        // The first left step returns to next, whose lock goes away; the second reaches start and
        // saves it.
        Play.Tap(Play.Hall + "btnLeftChange");
        Play.Until(() => GameObject.Find(Play.Hall + "imgCurPerson/imgLock") == null);
        Play.Tap(Play.Hall + "btnLeftChange");
        Play.Until(() => GameDataManager.Instance.PersonaId == start && Me.persona_id == start);
    }

    [Fact]
    public void UsingAWeaponFromSlotAPutsItThereOnTheServerAndInTheHall()
    {
        Me.Weapons.Add(2);
        // Both secondary slots are emptied so weapon 2 can go into slot A.
        Me.Personas[GameDataManager.Instance.PersonaId] = new int[2];
        Play.ReloadHall();

        Play.Tap(Play.Hall + "weaponPosA");
        Play.Until(() => GameObject.Find(WeaponPanel) != null);
        Play.Tap(Row(WeaponPanel + "/weaponGrids", "name", "飞斧").Find("btnUse").gameObject);

        Play.Until(() => Play.Text(Play.Hall + "weaponPosA/icon/name") == "飞斧" && GameObject.Find(WeaponPanel) == null);
        Assert.Equal(2, Me.Personas[GameDataManager.Instance.PersonaId][0]);
        Assert.Equal(2, GameDataManager.Instance.personasDic[GameDataManager.Instance.PersonaId].other_weapon_a_id);
        Assert.Equal("切换武器成功", Play.Tip());
    }

    [Fact]
    public void TheWeaponListMarksEquippedTooHighAndUsableWeapons()
    {
        int main = Catalogue.Personas[GameDataManager.Instance.PersonaId].main_weapon_id;
        // usable, slot A's weapon and main are picked to differ. With main 2, usable is 1 and slot
        // A holds 5; with main 5, slot A holds 1 instead.
        int usable = main == 2 ? 1 : 2;
        Me.Weapons.UnionWith(new[] { usable, 4, 5 });
        Me.Personas[GameDataManager.Instance.PersonaId] = new[] { main == 5 ? 1 : 5, 0 };
        Play.ReloadHall();
        // A level-1 player, whatever games the tests before have won; the server's level comes back after.
        int level = GameDataManager.Instance.UserLevel;
        // Forced to level 1 so weapon 4's level requirement of 3 blocks it.
        GameDataManager.Instance.UserLevel = 1;

        Play.Tap(Play.Hall + "weaponPosB");
        Play.Until(() => GameObject.Find(WeaponPanel) != null);
        string grid = WeaponPanel + "/weaponGrids";
        // Both the main weapon and slot A's weapon must show as equipped, with no use button or
        // usable mark.
        foreach (int equipped in new[] { main, main == 5 ? 1 : 5 })
        {
            Transform row = Row(grid, "name", Catalogue.Weapons[equipped].weapon_name);
            Assert.Equal("已装备", row.Find("state/txt").GetComponent<Text>().text);
            Assert.False(row.Find("btnUse").gameObject.activeSelf || row.Find("usable").gameObject.activeSelf);
        }
        Transform high = Row(grid, "name", Catalogue.Weapons[4].weapon_name);
        Assert.Equal("使用等级3", high.Find("state/txt").GetComponent<Text>().text);
        Assert.False(high.Find("btnUse").gameObject.activeSelf);
        Transform free = Row(grid, "name", Catalogue.Weapons[usable].weapon_name);
        Assert.True(free.Find("btnUse").gameObject.activeSelf && free.Find("usable").gameObject.activeSelf);
        Assert.False(free.Find("state").gameObject.activeSelf);
        Play.Tap(WeaponPanel + "/btnCloseBag");
        GameDataManager.Instance.UserLevel = level;
    }

    [Fact]
    public void ChangingSkillSetsItOnTheServerAndOnTheHallsSkillButton()
    {
        Me.Skills.Add(2);
        Play.ReloadHall();
        int start = Me.skill_id;
        string panel = "UICanvas/ViewLayer/ChangeSkillPanel(Clone)";

        // To the other skill, then back.
        foreach (int id in new[] { start == 2 ? 1 : 2, start })
        {
            Play.Tap(Play.Hall + "btnCurrentSkill");
            Play.Until(() => GameObject.Find(panel) != null);
            Play.Frames(1);
            Play.Tap(Row(panel + "/SkillGrids", "name", Catalogue.Skills[id].skill_name).gameObject);
            Play.Tap(panel + "/btnChangeSkill");

            // The client's skill id and the panel closing are both waited for before the server
            // and the button are checked.
            Play.Until(() => GameDataManager.Instance.SkillId == id && GameObject.Find(panel) == null);
            Assert.Equal(id, Me.skill_id);
            Assert.Equal(Catalogue.Skills[id].skill_name, Play.Text(Play.Hall + "btnCurrentSkill/name"));
        }
    }

    [Fact]
    public void TheBagListsOwnedWeaponsAndSkillsAndATapShowsTheItemsTip()
    {
        Play.ReloadHall();
        string panel = "UICanvas/ViewLayer/BagPanel(Clone)";

        Play.Tap(Play.Hall + "btnBag");
        Play.Until(() => GameObject.Find(panel) != null);
        Play.Frames(1);
        string[] names = GameObject.Find(panel + "/Grids").transform.Cast<Transform>().Select(r => r.Find("name").GetComponent<Text>().text).ToArray();
        // The weapon tab lists owned weapons by ascending id, each name wrapped in the same color
        // tag.
        Assert.Equal(Me.Weapons.OrderBy(id => id).Select(id => "<color=#323232>" + Catalogue.Weapons[id].weapon_name + "</color>"), names);

        Play.Tap(panel + "/btnBagSkill");
        Play.Frames(2);
        Assert.Equal(Me.Skills.Count, GameObject.Find(panel + "/Grids").transform.childCount);
        // The tip check expects the tapped item to be the skill with the lowest id.
        Play.Tap(panel + "/Grids/BagItem(Clone)");
        Play.Until(() => GameObject.Find(TipItem) != null);
        Assert.Equal(Catalogue.Skills[Me.Skills.Min()].skill_memo, Play.Text(TipItem + "/content"));
        Play.Until(() => GameObject.Find(TipItem) == null);
        Play.Tap(panel + "/btnCloseBag");
    }

    [Fact]
    public void HoldingTheMainWeaponShowsItsTipUntilRelease()
    {
        WeaponTipsCol icon = GameObject.Find(Play.Hall + "imgMainWeapon").GetComponent<WeaponTipsCol>();
        Weapon weapon = Catalogue.Weapons[Catalogue.Personas[GameDataManager.Instance.PersonaId].main_weapon_id];

        icon.OnPointerDown(new PointerEventData(EventSystem.current));
        Play.Until(() => GameObject.Find(TipItem) != null);
        // The tip's content is the attack type's name from WeaponTipsCol.names, not the weapon
        // name.
        Assert.Equal(WeaponTipsCol.names[weapon.attack_type], Play.Text(TipItem + "/content"));
        Assert.Contains("使用等级：" + weapon.use_level, Play.Text(TipItem + "/level"));
        // Ten frames later the tip is still up, since it stays while the press lasts.
        Play.Frames(10);
        Assert.NotNull(GameObject.Find(TipItem));

        icon.OnPointerUp(new PointerEventData(EventSystem.current));
        Play.Until(() => GameObject.Find(TipItem) == null);
    }
}
