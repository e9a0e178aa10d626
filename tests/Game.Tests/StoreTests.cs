using System.Linq;
using Game.Core.GameData;
using Game.Module.Hall;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    const string Store = "UICanvas/ViewLayer/StorePanel(Clone)/";
    const string Confirm = "PopupMessagePanel(Clone)/dialogWindow/confirmButton";

    [Fact]
    public void AWeaponBoughtWithGoldCostsItsPriceAndJoinsTheBagWhileTooLittleGoldIsRefused()
    {
        Play.ToHall();
        User user = State.Find(GameDataManager.Instance.UserId);
        Weapon axe = Catalogue.Weapons.Values.First(w => w.buy_gold > 0 && w.buy_diamonds == 0 && w.use_level == 1);
        Weapon dear = Catalogue.Weapons.Values.Last(w => w.buy_gold > 0);
        int gold = System.Math.Max(user.user_gold, axe.buy_gold);
        user.user_gold = gold;
        try
        {
            Play.Tap(Play.Hall + "btnStore");
            Play.Frames(1);
            Play.Tap(Store + "btnWeaponStory");
            Buy(axe.weapon_name);
            Play.Until(() => GameDataManager.Instance.weaponsDic[axe.weapon_id].is_owned && Play.Text(Play.Hall + "txtGold") == (gold - axe.buy_gold).ToString());

            Assert.Equal(gold - axe.buy_gold, user.user_gold);
            Assert.Contains(axe.weapon_id, GameDataManager.Instance.GetOwenAllWeapon().Keys);
            Play.Until(() => !Cell(axe.weapon_name).transform.Find("card/notOwned").gameObject.activeSelf);
            Assert.NotNull(GameObject.Find(Play.Reward + "btnClose"));
            Play.Tap(Play.Reward + "btnClose");

            user.user_gold = dear.buy_gold - 1;
            Buy(dear.weapon_name);
            Play.Until(() => Play.Tip() != null && Play.Tip().Contains("金币不足"));
            Assert.Equal(dear.buy_gold - 1, user.user_gold);
            Assert.DoesNotContain(dear.weapon_id, GameDataManager.Instance.GetOwenAllWeapon().Keys);
        }
        finally
        {
            user.user_gold = gold - axe.buy_gold;
        }
        Play.Tap(Store + "btnCloseSrore");
    }

    [Fact]
    public void TheBuyButtonsFollowOwnershipLockAndPricesAndTheLevelLineItsColour()
    {
        Play.ToHall();
        Play.Tap(Play.Hall + "btnStore");
        Play.Frames(1);
        foreach (PersonaObj p in GameDataManager.Instance.personasDic.Values)
        {
            Play.Tap(Cell(p.persona_name).transform.Find("card").gameObject);
            bool sold = !p.is_owned && p.persona_type != 3;
            Assert.Equal(sold && p.buy_gold > 0, Shown("btnGoldBuy"));
            Assert.Equal(sold && p.buy_diamonds > 0, Shown("btnDiamondBuy"));
            Assert.Equal(!p.is_owned && p.persona_type == 3, Shown("imgLock"));
            if (sold)
            {
                string place = p.buy_gold > 0 && p.buy_diamonds > 0 ? "btnPosTop" : "btnPosZhong";
                Assert.Equal(Position(place), Position(p.buy_gold > 0 ? "btnGoldBuy" : "btnDiamondBuy"));
                Assert.Equal(p.buy_gold.ToString(), Play.Text(Store + "btnGoldBuy/txtGoldBuyCount") ?? "0");
                Assert.Equal(p.buy_diamonds.ToString(), Play.Text(Store + "btnDiamondBuy/txtDiamondBuyCount") ?? "0");
            }
        }

        Play.Tap(Store + "btnWeaponStory");
        WeaponObj first = GameDataManager.Instance.GetStoreWeaponDic().Values.First();
        WeaponObj high = GameDataManager.Instance.GetStoreWeaponDic().Values.Last(w => w.use_level > 1);
        Play.Tap(Cell(high.weapon_name).transform.Find("card").gameObject);
        string colour = GameDataManager.Instance.UserLevel < high.use_level ? "#E86C6C" : "#23B8E3";
        Assert.Equal("<color=" + colour + ">使用等级：" + high.use_level + "</color>", Play.Text(Store + "storeWeaponPage/txtUseLv"));
        Assert.Equal(high.weapon_file, Picture());

        // Back on the weapon tab, the picture is the first weapon's again, beside its name.
        Play.Tap(Store + "btnSkillStory");
        Play.Tap(Store + "btnWeaponStory");
        Assert.Equal(first.weapon_name, Play.Text(Store + "storeWeaponPage/txtWeaponName"));
        Assert.Equal(first.weapon_file, Picture());
        Play.Tap(Store + "btnCloseSrore");
    }

    /// <summary>Picks the cell with this name, taps its gold price and confirms.</summary>
    static void Buy(string name)
    {
        Play.Tap(Cell(name).transform.Find("card").gameObject);
        Play.Tap(Store + "btnGoldBuy");
        Play.Until(() => GameObject.Find(Confirm) != null);
        Play.Tap(Confirm);
    }

    static GameObject Cell(string name)
    {
        return Play.Row(Store + "Grids", name);
    }

    static bool Shown(string name)
    {
        return GameObject.Find(Store + name) != null;
    }

    static Vector2 Position(string name)
    {
        return GameObject.Find(Store + name).GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>The weapon picture on screen: its override sprite when set, as Unity's Image draws.</summary>
    static string Picture()
    {
        Image image = GameObject.Find(Store + "storeWeaponPage/imgWeapon").GetComponent<Image>();
        return (image.overrideSprite ?? image.sprite).name;
    }
}
