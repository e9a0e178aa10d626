/*
 * Checks that entering the hall fills the client from the server: header labels, persona, weapon
 * and skill tables, the sign-in mark and the shown player. It also checks that a failing hall
 * request returns the player to login.
 */
using Game.Core.GameData;
using Game.Core.Scene;
using GameServer;
using UnityEngine;
using Xunit;

public class HallEntryTests
{
    [Fact]
    public void EnteringTheHallLoadsTheUsersHeaderAndPersona()
    {
        Play.ToHall();
        User user = State.Find(GameDataManager.Instance.UserId);
        Persona persona = Catalogue.Personas[GameDataManager.Instance.PersonaId];

        // Back from a game, as the end and pause panels do: the hall loads its data again.
        AppSceneManager.Instance.EnterScene(SceneType.HallScene, false);
        // Waiting on the persona name as well as the overlay means the reload's answers have
        // arrived before any assert.
        Play.Until(() => Play.Text(Play.Hall + "txtCurPersonName") == persona.persona_name && Play.OverlayGone());

        // Each client table must hold every catalogue entry.
        Assert.Equal(Catalogue.Personas.Count, GameDataManager.Instance.personasDic.Count);
        Assert.Equal(Catalogue.Weapons.Count, GameDataManager.Instance.weaponsDic.Count);
        Assert.Equal(Catalogue.Skills.Count, GameDataManager.Instance.skillDic.Count);
        Assert.Equal(user.user_diamonds.ToString(), Play.Text(Play.Hall + "txtDiamond"));
        Assert.Equal("等级:" + user.user_level, Play.Text(Play.Hall + "txtLv"));
        Assert.Equal(user.user_now_exp + "/" + user.user_upgrade_exp, Play.Text(Play.Hall + "txtExp"));
        Assert.Equal(Catalogue.Weapons[persona.main_weapon_id].weapon_name, Play.Text(Play.Hall + "imgMainWeapon/name"));
        Assert.Equal(Catalogue.Skills[user.skill_id].skill_name, Play.Text(Play.Hall + "btnCurrentSkill/name"));
        // The red mark shows exactly when the server says the user can sign in.
        Assert.Equal(State.CanSignIn(user), GameObject.Find(Play.Hall + "btnSignIn/red") != null);
        Assert.NotNull(GameObject.FindGameObjectWithTag("ShowPlayer"));
    }

    [Fact]
    public void AHallRequestThatFailsSendsThePlayerBackToLogin()
    {
        Play.ToHall();

        AppSceneManager.Instance.EnterScene(SceneType.HallScene, false);
        // HTTP alone: a socket left open stays up, so no relogin starts.
        HttpServer.Stop();
        try
        {
            // The network tip comes first; the login scene follows it.
            Play.Until(() => Play.Tip() == "网络异常");
            Play.Until(() => GameObject.Find(Play.LoginButton) != null && Play.OverlayGone());

            Assert.Equal(SceneType.LoginScene, AppSceneManager.Instance.CurrentSceneType);
        }
        finally
        {
            // Restarted even on failure, since later tests need the server.
            HttpServer.Start();
        }
    }
}
