using UnityEngine;

/// <summary>
/// Carries no behaviour; its Start and Update are empty.
/// </summary>
public class WallBase : MonoBehaviour {

    // Use this for initialization
    void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
