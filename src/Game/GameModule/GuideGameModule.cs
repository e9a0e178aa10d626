/*
 * Runs a guided match against a second copy of the player prefab. ShowScene loads the guide panel,
 * three scene pieces and two players, then pans the camera to the opponent and back. guide_mu and
 * guide_num track the guide position, and ToNextStep advances guide_num through 1..4 before it
 * bumps guide_mu. Later guide_mu values turn on wind, the skill button and the weapon button.
 * ToNextGame resets the module for another shot, with slot 0 always attacking slot 1.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Module.Player;
using UnityEngine;
using Game.Core.Canvas;

namespace Game.GameModule
{
    public class GuideGameModule : GameModuleSingleton<GuideGameModule>
    {

        private GuidePanel myGuidePanel;


        /// <summary>
        /// The handler registered here does nothing.
        /// </summary>
        public GuideGameModule()
        {
            Singleton<EventBus>.Instance.Register(EventID.SceneExit, OnSceneExit);
        }

        
        
        /// <summary>
        /// guide_num runs from 1 to 4 within each value of guide_mu.
        /// </summary>
        public int guide_mu = 1;
        public int guide_num = 1;
        

        public override void ShowScene()
        {
            Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/UI/Game/GameGuidePanel", (go) =>
            {
                Singleton<UICanvasManager>.Instance.ShowPanel( ref panel, go, UICanvasManager.PanelLayer.MainLayer,
                    UICanvasManager.PanelMode.Normal);
                // Methods that use myGuidePanel depend on this callback having already run.
                myGuidePanel = panel.GetComponent<GuidePanel>();
            });
            Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/Scene/Scene_0", (GameObject go) =>
            {
                GameObject.Instantiate(go);
            });
            Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/Scene/Scene_0_1", (GameObject go) =>
            {
                GameObject.Instantiate(go);
            });
            Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/Scene/Scene_0_2", (GameObject go) =>
            {
                GameObject.Instantiate(go);
            });
            player_gs = new GameObject[2];
            players = new PlayerRigController[2];
            player_rs = new PlayerRotate[2];
            for (int i = 0; i < 2; i++)
            {
                // Copying i gives each callback its own slot, because the lambda would otherwise
                // capture the loop's single variable.
                int index = i;
                // Both slots load the same player prefab.
                string path = string.Format("Prefabs/Players/{0}", "Hongfa");
                Singleton<ResourcesManager>.Instance.LoadAsset(path, (go) =>
                {
                    player_gs[index]= GameObject.Instantiate(go);
                    players[index]= player_gs[index].GetComponent<PlayerRigController>();
                    player_rs[index] = player_gs[index].GetComponent<PlayerRotate>();
                });
            }
            
            // These calls read the slots that the load callbacks above fill, so those loads must
            // complete before this point.
            players[0].SetMyDate(true, Singleton<GameModuleDataManager>.Instance.allPersons[0].userId,Singleton<GameModuleDataManager>.Instance.allPersons[0].useWeaponId);
            players[1].SetMyDate(false,Singleton<GameModuleDataManager>.Instance.allPersons[1].userId, Singleton<GameModuleDataManager>.Instance.allPersons[1].useWeaponId);
            
            
            // Each call to ShowScene adds another CameraFollow component to the object named Main
            // Camera.
            myCameraFollow = GameObject.Find("Main Camera").AddComponent<CameraFollow>();
            mainCamera = Camera.main;

            Sequence seq = DOTween.Sequence();
            // At 0.3 seconds the camera moves to the opponent in slot 1, and at 2 seconds it
            // returns to slot 0. Each move goes through SetFollow with height 0.
            seq.InsertCallback(0.3f, () =>
            {
                StartFollow(player_gs[1].transform);
                players[1].PlayOneAnim(AnimationName.AnimName_Standby);
            });
            seq.InsertCallback(2f, () =>
            {
                StartFollow(player_gs[0].transform);
            });


        }
        
        public void ShowStep1_3()
        {
            
            // The step is shown only while guide_mu is 1.
            if (guide_mu == 1)
            
                myGuidePanel.ShowOneStep(1, 3);
            
        }

        public void ShowCurrentStep()
        {
            myGuidePanel.ShowOneStep(guide_mu, guide_num);
        }

        public void ToNextStep()
        {
            guide_num++;
            // For example, from guide_mu 1 and guide_num 4, the next call gives guide_mu 2 and
            // guide_num 1.
            if (guide_num > 4)
            {
                guide_num = 1;
                guide_mu++;
                
            }
            myGuidePanel.ShowOneStep(guide_mu,guide_num);
        }

        public void HideTips()
        {
            myGuidePanel.HideTips();
        }


        


        public override void ToNextGame()
        {
            LogFramework.LogController.Log(this,"再来一箭");
            splitNum = 0;
            attacking = false;
            
            // There is no wind while guide_mu is 1. After that the level is drawn from -4 to 4,
            // because Random.Range with ints excludes the upper bound, which keeps the level
            // inside the Winds table.
            if (guide_mu == 1)
            {
                wind_type = 0;
            }
            else
            {
                wind_type = UnityEngine.Random.Range(-4, 5);
            }
            
            // In this mode slot 0 always attacks and slot 1 always defends.
            AttackUserId =players[0].userId;
            players[0].PrepareForAttack(true);
            players[1].PrepareForBeAttack();
            StartFollow(player_gs[0].transform);
           
            ShowPlayerAndMeter();
        }

        private void ShowPlayerAndMeter()
        {
            int deffend = 1;

            anOtherPlayerPos = players[deffend].transform.position;
            OnePlayerPos = players[AttackIndex()].transform.position;
            OnePlayerWeaponPos = players[AttackIndex()].CurWeaponPos();
            myGuidePanel.SetMeter(deffend, (int) PlayerDistance());
            myGuidePanel.ShowCurPlayer(AttackUserId.ToString(), wind_type);
            // The skill button appears once guide_mu reaches 3, and the weapon button once it
            // reaches 4.
            myGuidePanel.ShowSkillBtn(guide_mu >= 3);
            myGuidePanel.ShowWeaponBtn(guide_mu >= 4);
            myGuidePanel.SetRound(true);
            
            myGuidePanel.ChangeWeaponResult(Singleton<GameModuleDataManager>.Instance.allPersons[0].useWeaponId);
        }

        private int AttackIndex()
        {
            // Always returns slot 0, matching the fixed attacker set in ToNextGame.
            return 0;
        }

        private void OnSceneExit(EventParameters param)
        {
        }

        public override void ShowRound(bool _active)
        {
            
        }

        public override List<int> CurPlayerWeapons()
        {
            
            // Builds the list from the main weapon plus up to two other non-zero ids, skipping
            // duplicates. It then drops the weapon in use, so for ids 3, 5, 7 with 5 in use the
            // result is 3, 7.
            List<int> weapons= new  List<int>();
            weapons.Add(Singleton<GameDataManager>.Instance.CurPerson().main_weapon_id);
            int otherWeaponId = 0;
            otherWeaponId = Singleton<GameDataManager>.Instance.CurPerson().other_weapon_a_id;
            if (otherWeaponId != 0)
            {
                if (!weapons.Contains(otherWeaponId))
                {
                    weapons.Add(otherWeaponId);
                }
            }
            otherWeaponId = Singleton<GameDataManager>.Instance.CurPerson().other_weapon_b_id;
            if (otherWeaponId != 0)
            {
                if (!weapons.Contains(otherWeaponId))
                {
                    weapons.Add(otherWeaponId);
                }
            }

            // If the weapon in use is not in the list, nothing is removed.
            weapons.Remove(Singleton<GameModuleDataManager>.Instance.allPersons[0].useWeaponId);
            
            return weapons;
        }

        public override void SetAngleAndForce(float _angle, float _force)
        {
            ShowAngle = _angle;
            ShowForce = _force;

            OnePlayerWeaponPos = players[0].CurWeaponPos();
            

            // The angle display needs screen coordinates, so both world positions pass through the
            // main camera.
            myGuidePanel.ShowAngle(mainCamera.WorldToScreenPoint(players[0].transform.position), mainCamera.WorldToScreenPoint(OnePlayerWeaponPos), ShowAngle, ShowForce);
        }

        public override void UseSkill()
        {
            // Passes a random integer from 0 to 999.
            players[0].DisplaceSkill(UnityEngine.Random.Range(0, 1000));
        }

        public override void HideAngle()
        {
            myGuidePanel.HideAngle();
            myGuidePanel.HideWeapon();
        }

        public override void ChangeWeapon(int _weapon_id)
        {
            Singleton<GameModuleDataManager>.Instance.allPersons[0].useWeaponId = _weapon_id;
            players[0].ChangeWeapon(_weapon_id);
            myGuidePanel.ChangeWeaponResult(_weapon_id);
            // Changing weapon also advances the guide by one step.
            ToNextStep();
        }
    }
}
