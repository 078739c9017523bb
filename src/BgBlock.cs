using UnityEngine;

public class BgBlock : MonoBehaviour
{
    /// <summary>
    /// Only a field here; nothing in this class reads it.
    /// </summary>
    public float margin;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
