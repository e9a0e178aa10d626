/*
 * Reorders children so a higher local Y comes earlier in sibling order. SortLayer moves every
 * child to tempParent, bubble-sorts them by descending Y, then reparents them in that order. Each
 * SetParent call appends the child as the last sibling.
 */
using UnityEngine;
using System.Collections.Generic;

/*
	按照当前子节点的位置大小进行顺序改变
*/
public class UGUISortLayerByPosY : MonoBehaviour
{
	public Transform tempParent;
	
	void Start ()
	{
	
	}
	
	public void SortLayer ()
	{
		var childs = new List<Transform> ();
		for (int i = 0; i < transform.childCount; i++) {
			childs.Add (transform.GetChild (i));
		}
		for (int i = 0; i < childs.Count; i++) {
			// SetParent keeps world position, so during the sort localPosition.y is measured in
			// tempParent's space.
			childs[i].SetParent( tempParent );
		}
		for (int i = 0; i < childs.Count - 1; i++) {
			for (int j = 0; j < childs.Count - 1 - i; j++) {
				// The strict < never swaps equal Y values, so equal children keep their earlier
				// relative order.
				if (childs [j].localPosition.y < childs [j + 1].localPosition.y) {
					var temp = childs [j];
					childs [j] = childs [j + 1];
					childs [j + 1] = temp;
				}
			}
		}
		for (int i = 0; i < childs.Count; i++) {
			childs[i].SetParent( transform );
		}
	}
}
