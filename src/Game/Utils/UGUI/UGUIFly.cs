/*
 * Spawns 50 copies of a prefab on the canvas tip layer and flies each from a start to an end
 * point. Each path is a three-point Catmull-Rom path through a randomly shifted midpoint. Each
 * copy is destroyed when it arrives, and the optional clip plays for each copy.
 */
using UnityEngine;
using DG.Tweening; 
using Game.Core.Music;
using Game.Core.Canvas;

namespace Game.Utils.UGUI{
public class UGUIFly : MonoBehaviour
{

	public static void AddFlyEffects(GameObject goPre, Vector3 starPos, Vector3 endPos, AudioClip audioclip = null)
	{
		Vector3 midPos = (starPos + endPos) / 2f;
		for (int i = 0; i < 50; i++)
		{
			// The midpoint shift is at most a tenth of the screen width sideways and half that
			// vertically. The int overload of Random.Range excludes its max.
			int offsetNum = Screen.width / 10;
			GameObject go = null;
			// go is filled through ref by AddToCanvas. It is declared inside the loop, so each
			// completion closure destroys only its own copy.
			Singleton<UICanvasManager>.Instance.AddToCanvas(ref go, goPre, UICanvasManager.PanelLayer.TipLayer);
			Vector3[] temp = new Vector3[3];
			temp[0] = starPos;
			temp[1] = midPos + new Vector3(Random.Range(-1 * offsetNum, offsetNum), Random.Range(-1 * offsetNum / 2, offsetNum / 2), 0f);
			temp[2] = endPos;
			go.transform.position = starPos;
			Tween tw = go.transform.DOPath(temp, 0.8f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete (()=>{
				if (audioclip != null) {
					Singleton<MusicManager>.Instance.PlayFxSound (audioclip);
				}
				Destroy(go);
			});
			// i/10 is integer division, so copies start in groups of ten at 0, 0.1, … 0.4 s, each
			// with up to ±i*0.01 s of jitter. For i=25 that is 0.2 ± 0.25 s.
			tw.SetDelay( i/10*0.1f + Random.Range(-i*0.01f, i*0.01f) );
		}
	}

}
}
