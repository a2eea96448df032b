using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI
{
    /// <summary>
    /// Clicking the button stores its scene in NetworkManager. UICreateGameMenu highlights the
    /// button whose scene matches.
    /// </summary>
    public class MapButton : MonoBehaviour, IPointerClickHandler
    {
        public Image highlightImage;
        public string _sceneToLoad;


        // Use this for initialization
        void Start()
        {
            highlightImage.enabled = false;
        }

        // Update is called once per frame
        void Update() 
        {

        }

        //EventSystemInterface for detecting clicks on object no need to manually cacl double clicks!
        public void OnPointerClick(PointerEventData eventData)
        {
            // The last map clicked wins. There is no toggle off.
            NetworkManager.inst.sceneToLoad = _sceneToLoad;
        }


    }
}
