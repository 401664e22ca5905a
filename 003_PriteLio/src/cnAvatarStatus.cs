using UnityEngine;

public class cnAvatarStatus : MonoBehaviour
{
}
