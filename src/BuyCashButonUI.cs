/*
 * Shows a purchase option by copying header, content and price strings into three text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;

public class BuyCashButonUI : MonoBehaviour {
	public Text HeaderText;
	public Text ContentText;
	public Text PriceText;

	public void SetData(string header, string content, string price) {
		HeaderText.text = header;
		ContentText.text = content;
		PriceText.text = price;
	}
}
