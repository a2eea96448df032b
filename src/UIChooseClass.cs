/*
 * Drives the class-selection panel, where each serialized entry pairs a Button with a Class, and a
 * click asks the network layer to switch the local player to that class. Per-class limits are read
 * from room custom properties each time the panel is enabled. Every frame, each label shows the
 * side's current count against that limit, and each image tint marks whether it is the player's
 * current class. Listeners are bound in Start and again in InitializeOnPlayerActive, because
 * binding is skipped while no player is assigned. A switch is refused while the player is alive,
 * and for classes other than Command also once the side already has the count PUNroomExtension
 * allows.
 */
using UnityEngine;
using UnityEngine.UI;
using FPS;

public class UIChooseClass : UISubManager
{

    [System.Serializable]
    public class ButtonOptions
    {
        public Button _button;
        public Class _class;
        public Color _defColor { get; set; }
        public Image _image { get; set; }
        public Text _txtComp;
    }

    //BUTTONS ELEMENT
    [SerializeField]
    private ButtonOptions[] buttons;

    private int _maxAssault;
    private int _maxSupport;
    private int _maxRecon;



    protected override void Awake()
    {
        base.Awake();
        foreach (var item in buttons)
        {
            // Both fields take the first Image found on the button or its children, which can be
            // the button's own Image.
            item._defColor = item._button.GetComponentInChildren<Image>().color;
            item._image = item._button.GetComponentInChildren<Image>();
        }
    }

    protected override void Start()
    {
        base.Start();
        Draw(false);
        AddListenersToButtons();
    }


    void OnDisable()
    {

    }

    void OnEnable()
    {
        if (PhotonNetwork.inRoom)
        {
            // The casts expect these keys to exist as ints, which UICreateGameMenu writes when it
            // creates the room. Outside a room the previous limits stay in use, zero at first.
            _maxAssault = (int)PhotonNetwork.room.customProperties["MCA"];
            _maxRecon = (int)PhotonNetwork.room.customProperties["MCR"];
            _maxSupport = (int)PhotonNetwork.room.customProperties["MCS"];

        }


    }

    public override void InitializeOnPlayerActive(Player.PlayerController player)
    {
        base.InitializeOnPlayerActive(player);
        AddListenersToButtons();
    }


    void Update()
    {
        foreach (var item in buttons)
        {
            CheckClassCount(item);
            CheckSelection(item);
        }
    }


    void CheckClassCount(ButtonOptions b)
    {

        // Command gets no count label. For other classes the text has no separator before the
        // count, e.g. "Assault1/2" for one assault on the side with a limit of 2.
        if (b._class != Class.Command)
        {
            int maxClassForTeam = 0;
            switch (b._class)
            {
                case Class.Recon:
                    maxClassForTeam = _maxRecon;
                    break;
                case Class.Assault:
                    maxClassForTeam = _maxAssault;
                    break;
                case Class.Support:
                    maxClassForTeam = _maxSupport;
                    break;
            }
            int actClassCount = CharacterManager.inst.GetCharsCount(player._mySide, b._class);
            b._txtComp.text = b._class.ToString() + actClassCount + "/" + maxClassForTeam;
        }
    }
    void CheckSelection(ButtonOptions b)
    {
        if (player)
        {
            if (b._class == player._myClass)
                b._image.color = b._button.colors.normalColor;
            else
                b._image.color = b._button.colors.disabledColor;
        }

    }



    private void AddListenersToButtons()
    {
        if (player)
        {
            foreach (var item in buttons)
            {
                //Cache Button type class. If not Button type class will depend on the object passed(the last refference)(Wrong cacling!)
                var tempClass = item._class; 
                // Clearing first stops the calls from Start and InitializeOnPlayerActive from
                // stacking duplicate listeners.
                item._button.onClick.RemoveAllListeners();
                //Easy listener for buttons (Only button specific stuff)
                item._button.onClick.AddListener(() => { Listener(tempClass); });
            }
        }
        else
            Debug.Log("NOPLAYER");
    }

    void Listener(Class tempClass)
    {


        if (!player.isAlive)
        {
            if (player._myClass == tempClass)//return if clicked same class
                return;
            if (tempClass == Class.Command)
            {
                player.SetClassNET(tempClass);
                return;
            }

            int actClassCount = CharacterManager.inst.GetCharsCount(player._mySide, tempClass);
            // This check uses the PUNroomExtension limit, not the cached _max fields shown on the
            // labels.
            if (actClassCount < PUNroomExtension.GetAllowedClassCount(PhotonNetwork.room, tempClass)) //Checks if class has maxamount per team
                player.SetClassNET(tempClass);
            else
            {
                UIManager.inst._infoBox.SpwanMessage("Command is out of " + tempClass.ToString() + "-Loadouts");
            }
        }
        else
        {
            UIManager.inst._infoBox.SpwanMessage("Cant change class while alive!");
        }
    }



}
