using UnityEngine;

public partial class Game : MonoBehaviour
{
    public int n=0;
    public int o=0;

}
