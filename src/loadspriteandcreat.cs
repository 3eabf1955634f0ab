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
		object[] listSP= Resources.LoadAll(inputFolder);
		foreach(object o in listSP)
		{
			if(o!=null)
			{
				var NewTitle = Instantiate(prefabfab, transform) as GameObject;
				// Assets that are not sprites cast to null, so the check below destroys their
				// tile.
				NewTitle.GetComponent<Image>().sprite = o as Sprite;
				if(!NewTitle.GetComponent<Image>().sprite)
				{
					Destroy(NewTitle);
				}
				else
				{
					NewTitle.transform.SetParent(gameObject.transform, true);//从上一级分层transform  复用抱住 UI 层次关系;
					// The label shows the source texture's name, not the sprite's own name.
					NewTitle.GetComponentInChildren<Text>().text = NewTitle.GetComponent<Image>().sprite.texture.name;
				}
			 
			}
		}
	}
	void Update() {}
}
