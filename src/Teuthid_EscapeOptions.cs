using UnityEngine;
using Gamekit2D;

public class Teuthid_EscapeOptions : MonoBehaviour
{
    public GameObject electro_option_;

    // Start is called before the first frame update
    void Start()
    {
        Checks();
    }

    // Update is called once per frame
    void Update()
    {
        Checks();
    }

    /// <summary>
    /// Runs on Start and then every frame, so the electro option follows CanElectro as it changes.
    /// When there is no player instance, the option is hidden.
    /// </summary>
    void Checks()
    {
        CheckElectro();
    }

    void CheckElectro()
    {
        var p = PlayerCharacter.PlayerInstance;
        electro_option_.SetActive(p && p.CanElectro);
    }

}
