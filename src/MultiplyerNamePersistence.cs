using TMPro;
using UnityEngine;

/// <summary>
/// Loads the saved multiplayer name into the input field and writes it back when asked.
/// </summary>
public class MultiplyerNamePersistence : MonoBehaviour
{
    [SerializeField] TMP_InputField multiplayerUserName;

    // Start is called before the first frame update
    void Start()
    {
        multiplayerUserName.text = HQPlayerPrefs.GetMultiplayerName();
    }

    public void SaveMultiplayerName()
    {
        // GameLobby sends this saved name to the server whenever it differs from the player's
        // current name.
        HQPlayerPrefs.SetMultiplayerName(multiplayerUserName.text);
    }
}
