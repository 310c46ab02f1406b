/*
 * On Awake, loads language-specific sprites from Resources into the configured Images. It then
 * turns on the GameObjects meant for the current language. The arrays FolderTypes, Names and
 * IsPressSprites are read in parallel with Images by index, so each must be at least as long as
 * Images.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SceneLoadHelper : MonoBehaviour
{
    public ResoureFolder ResoureFolders;
    public FolderType[] FolderTypes;
    public Image[] Images;
    public string[] Names;
    public bool[] IsPressSprites;

    public GameObject[] en_Show;
    public GameObject[] cn_Show;

    void Awake()
    {
        if (Images != null && FolderTypes != null && Names != null)
        {
            for (int i = 0; i < Images.Length; i++)
            {
                if (Images[i] != null && Names[i] != null)
                {
                    // The path is Textures/{folder}/{type}/{language}/{name}. Resources.Load
                    // returns null if nothing exists at that path.
                    Sprite sprite = Resources.Load<Sprite>(string.Format("Textures/{0}/{1}/{2}/{3}", ResoureFolders.ToString(), FolderTypes[i].ToString(), VB.Init.LanguageString, Names[i]));
                    if (IsPressSprites[i])
                    {
                        // For press sprites, the Image must sit on a GameObject that has a Button
                        // component.
                        Button button = Images[i].GetComponent<Button>();
                        Sprite spritePress = Resources.Load<Sprite>(string.Format("Textures/{0}/{1}/{2}/{3}_on", ResoureFolders.ToString(), FolderTypes[i].ToString(), VB.Init.LanguageString, Names[i]));
                        // Because isopen is true, only the normal sprite and its "_on" pressed
                        // variant are used, so the null arguments are never read.
                        GameHelper.Init.SetToggleButton(button, sprite, spritePress, null, null, true);
                    }
                    else
                    {
                        Images[i].sprite = sprite;
                    }
                }
            }
        }

        // Only the matching language's objects are activated. The other language's objects are not
        // turned off, so they must start inactive.
        if (VB.Init.IfZh_CN)
        {
            if (cn_Show != null)
            {
                foreach (GameObject go in cn_Show)
                {
                    if (go != null)
                    {
                        go.SetActive(true);
                    }
                }
            }
        }
        else
        {
            if (en_Show != null)
            {
                foreach (GameObject go in en_Show)
                {
                    if (go != null)
                    {
                        go.SetActive(true);
                    }
                }
            }
        }
    }
}
