/*
 * Shows the item that AlvaraShop currently has selected. On Start it hides every entry in the
 * parallel name, box and price arrays, then shows the entries at the shop's ItemID and fills
 * itemInfo from column 4 of AlvaraShop.itemList. Buying passes the work to
 * AlvaraShop.Instance.BuyItem and then dismisses this panel through the game controller's windows
 * helper.
 */
using UnityEngine;
using UnityEngine.UI;

public class TGItemLayer : MonoBehaviour
{
    public GameObject[] package_name;
    public GameObject[] package_box;
    public GameObject[] package_price;
    public Text itemInfo;
    public int itemID;
    private static TGItemLayer _instance = null;

    public static TGItemLayer Instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    void Awake()
    {
        // The most recently awakened layer becomes the shared Instance.
        _instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        ShowUpdate();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void CloseSelf()
    {
        TGGameController.GetInstance().windowsHelper.DismissMenuAndLayBlackLayerNoAnimation(this.transform, false);
    }

    public void Button_Buy()
    {
        AlvaraShop.Instance.BuyItem();
        // The panel closes as soon as BuyItem returns.
        CloseSelf();
    }

    /// <summary>
    /// ShowUpdate can be called again after the shop's selection changes, since it resets all three
    /// arrays before showing the new entry.
    /// </summary>
    public void ShowUpdate()
    {
        for (int i = 0; i < package_name.Length; ++i)
        {
            package_name[i].SetActive(false);
        }

        for (int i = 0; i < package_box.Length; ++i)
        {
            package_box[i].SetActive(false);
        }

        for (int i = 0; i < package_price.Length; ++i)
        {
            package_price[i].SetActive(false);
        }

        // The id indexes all three arrays and the item table, so each needs more than id elements.
        // With ItemID 2, only element 2 of each array ends up active.
        int id = AlvaraShop.Instance.ItemID;

        package_name[id].SetActive(true);
        package_box[id].SetActive(true);
        package_price[id].SetActive(true);

        itemInfo.text = AlvaraShop.itemList[id, 4];
    }
}
