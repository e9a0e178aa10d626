/*
 * Tracks a player's hit points: SetHp sets current and maximum, BeHit subtracts damage and clamps
 * at zero, and Relive restores half the maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.GameModule;

namespace Game.Module.Player {
    public class PlayerInfo : MonoBehaviour {
        int hp;
        public int MaxHp;

        public int Hp { get { return hp; } }

        // Use this for initialization
        void Start() {

        }

        public int BeHit(int _hit) {
            hp -= _hit;
            if (hp < 0) {
                hp = 0;
            }
            return hp;
        }

        public void SetHp(int _hp) {
            hp = _hp;
            MaxHp = _hp;
        }

        public void Relive() {
            // The result truncates, so MaxHp 101 gives 50.
            hp = (int)(MaxHp * 0.5f);
        }
    }
}
