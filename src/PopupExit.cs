/*
 * Escape closes this popup by deactivating its game object.
 */
using UnityEngine;

public class PopupExit : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }
    }
}
