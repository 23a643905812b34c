using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    [SerializeField] 
    private I2.Loc.SetLanguage m_setlanguage;

    // Start is called before the first frame update
    void Start()
    {
        m_setlanguage._Language = "Chinese";
        m_setlanguage.ApplyLanguage();
    }       
}
