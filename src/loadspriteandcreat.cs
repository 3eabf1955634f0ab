/*
 * Fills this object with one prefab copy per sprite found in the Resources folder named by
 * inputFolder, setting each copy's Image sprite and its child Text to the sprite's texture name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class loadspriteandcreat : MonoBehaviour
{
	public string inputFolder;
	public GameObject prefabfab;
	void Start()
	{
		StartCoroutine(getResource());
	}
	IEnumerator getResource()
	{
		yield return new WaitForEndOfFrame();
		object[] assets= Resources.LoadAll(inputFolder);
		foreach(object o in assets)
		{
			if(o!=null)
			{
				var tile = Instantiate(prefabfab, transform);
				tile.GetComponent<Image>().sprite = o as Sprite;
				// Assets that are not sprites become null through the cast, so their copies are
				// destroyed.
				if(!tile.GetComponent<Image>().sprite)
				{
					Destroy(tile);
				}
				else
				{
					tile.transform.SetParent(gameObject.transform, true); // Keeps the UI hierarchy under this object.
					tile.GetComponentInChildren<Text>().text = tile.GetComponent<Image>().sprite.texture.name;
				}
			 
			}
		}
	}
	void Update() {}
}
