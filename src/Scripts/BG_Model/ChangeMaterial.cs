using UnityEngine;

/// <summary>
/// Swaps the skinned mesh material on object a1 for doom1 once, at startup.
/// </summary>
public class ChangeMaterial : MonoBehaviour
{
    public Material doom1;
    public GameObject a1;

    // Start is called before the first frame update
    void Start()
    {
        // a1 needs a SkinnedMeshRenderer, otherwise this call fails.
        a1.GetComponent<SkinnedMeshRenderer>().material = doom1;
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
