/*
 * Makes tabs from matched arrays: each toggle change shows the panels whose toggle is on and
 * slides the indicator along X to the on toggle's "IndicatorPos" child. toggles and panels are
 * paired by index. So panels needs at least as many entries as toggles, and both need an element 0
 * at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToggleSwitcher : MonoBehaviour
{
	public Transform indicator;
	public Transform panelsParent;

	public Toggle[] toggles;
	public GameObject[] panels;

	void Start ()
	{
		Initialize ();
	}

	void Initialize()
	{
		for (int i = 0; i < toggles.Length; i++)
		{
			// Both listeners run on every value change, including a toggle turning off.
			toggles [i].onValueChanged.AddListener (SwitchActive);
			toggles [i].onValueChanged.AddListener (MoveIndicator);
			// All panels are hidden and then panel 0 is shown, whatever the toggles' starting
			// state.
			panels [i].SetActive (false);
		}

		if(toggles[0].transform.Find("IndicatorPos")!=null)
			indicator.position = toggles [0].transform.Find("IndicatorPos").position;

		panels [0].SetActive (true);
	}

	public void SwitchActive(bool ison)
	{
		if (panels.Length == 0)
			return;

		for (int i = 0; i < toggles.Length; i++) {
			panels [i].SetActive (toggles [i].isOn);
		}
	}

	void MoveIndicator(bool isOn)
	{
		if (indicator == null)
			return;

		for (int i = 0; i < toggles.Length; i++)
		{
			if (toggles [i].isOn) {
				var pos = toggles [i].transform.Find ("IndicatorPos").position;
				// Only X is tweened, over 0.15 s; Y and Z keep their values.
				indicator.DOMoveX( pos.x,0.15f );
			}
		}
	}

}
