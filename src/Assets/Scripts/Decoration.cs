/*
 * On Awake, shows normalImage by default and switches to xmasImage when the server time reads
 * month 12 with a day above 22.
 */
using UnityEngine;

public class Decoration : MonoBehaviour
{
    public GameObject normalImage;
    public GameObject xmasImage;

    void Awake()
    {
        int day = BackendController.GetServerTime().Day;
        int month = BackendController.GetServerTime().Month;

        normalImage.SetActive(true);
        xmasImage.SetActive(false);

        if (month == 12 && day > 22)
        {
            normalImage.SetActive(false);
            xmasImage.SetActive(true);
        }
    }

}
