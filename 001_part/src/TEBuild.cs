using UnityEngine;

public class TEBuild : MonoBehaviour
{
}
