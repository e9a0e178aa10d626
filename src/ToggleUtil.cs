/*
 * Hides changeImage while the Toggle on this GameObject is on and shows it while off. The image is
 * first updated on the first value change, not at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleUtil : MonoBehaviour
{
	private Toggle toggle;
	public Image changeImage;
	
	private void Start ()
	{
		toggle = GetComponent<Toggle> ();
		if (toggle != null){
			toggle.onValueChanged.AddListener (SetImage);
		}
	}
	
	public void SetImage(bool isOn)
	{
		changeImage.enabled = !isOn;
	}
}
