using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class onclick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        // Needs a PlayMakerFSM on the same GameObject, which receives "y".
        GetComponent<PlayMakerFSM>().SendEvent("y");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
