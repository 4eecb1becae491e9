using UnityEngine;

public class TestScene : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unity may call OnGUI several times per frame.
    /// </summary>
    void OnGUI()
    {

    }
}
