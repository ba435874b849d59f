using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card panel: shows the fields of a scanned business card.
/// </summary>
public class UICardInfo : MonoBehaviour
{
    public Text nameText;
    public Text companyText;
    public Text titleText;
    public Text telText;
    public Text emailText;
    public Text addrText;

    public void SetInfo(AliyunOCRDataValue data)
    {
        nameText.text = data.name;
        companyText.text = join(data.company);
        titleText.text = join(data.department) + " " + join(data.title);
        telText.text = join(data.tel_cell) + " " + join(data.tel_work);
        emailText.text = join(data.email);
        addrText.text = join(data.addr);
        gameObject.SetActive(true);
    }

    public void CloseCardInfo()
    {
        gameObject.SetActive(false);
    }

    private string join(string[] values)
    {
        return values == null ? string.Empty : string.Join(" ", values);
    }
}
