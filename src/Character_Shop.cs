using UnityEngine;
using UnityEngine.UI;

public class Character_Shop : MonoBehaviour {

    [Header(" Some Values ")]
    public int price;

    [Header(" Text for Price ")]
    Text priceText;

    // Use this for initialization
    void Start () {
        // Expects the price Text as the first child of this object's first child.
        priceText = transform.GetChild (0).GetChild (0).GetComponent<Text> ();
        priceText.text = price.ToString ();
    }

    // Update is called once per frame
    void Update () {
    }

}
