using UnityEngine;

/// <summary>
/// The Animator is assigned in the inspector; this component does nothing on its own.
/// </summary>
public class MagicTrap : MonoBehaviour
{

    public Animator animator;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
