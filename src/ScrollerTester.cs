/*
 * Fills a ContentScroll with twenty strings and then twenty floats. Each group uses its own prefab
 * and its own updater callback, which fills a row's text and colour from its item and index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollerTester : MonoBehaviour
{
    public ContentScroll scroller;
    public GameObject prefab;
    public GameObject prefab2;
    void Start()
    {
        List<string> strings = new List<string>();

        for (int i = 0; i< 20; i++)
        {
            strings.Add("String " + i);
        }

        List<float> floats = new List<float>();

        for (int i = 0; i < 20; i++)
        {
            floats.Add(0.01f * i);
        }

        foreach (string x in strings)
        {
            scroller.AddElement(x, prefab, Updater);
        }
        foreach (float x in floats)
        {
            scroller.AddElement(x, prefab2, Updater2);
        }
    }

    /// <summary>
    /// Even indices get yellow and odd indices get green. Because of the as cast, a non-string item
    /// yields null text rather than an exception.
    /// </summary>
    public void Updater(object str, GameObject obj, int index)
    {
        obj.GetComponentInChildren<Text>().text = (str as string);
        if (index%2==0)
        {
            obj.GetComponentInChildren<Image>().color = Color.yellow;
        }
        else
        {
            obj.GetComponentInChildren<Image>().color = Color.green;
        }
    }
    public void Updater2(object str, GameObject obj, int index)
    {
        // The unboxing cast throws for anything but a boxed float. Start passes the values 0, 0.01
        // and so on up to 0.19.
        float val = (float)str;
        obj.GetComponentInChildren<Text>().text = "Float "+val.ToString();

        if (index % 2 == 0)
        {
            obj.GetComponentInChildren<Image>().color = Color.yellow;
        }
        else
        {
            obj.GetComponentInChildren<Image>().color = Color.green;
        }
    }
}
