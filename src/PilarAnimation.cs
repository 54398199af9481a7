/*
 * Eases the two parts of a pillar toward open or closed heights. Open and Close only change the
 * targets, and Update moves the parts toward them.
 */
using UnityEngine;

public class PilarAnimation : MonoBehaviour
{
    public GameObject ObjUp, ObjDw;

    float m_UpTrg, m_DwTrg;
    float m_UpStr = -3.7f;
    float m_DwStr = -3.5f;

    float m_UpOff = 4.2f;
    float m_DwOff = -7.8f;

    // Start is called before the first frame update
    void Start()
    {
        m_UpTrg = m_UpStr;
        m_DwTrg = m_DwStr;
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp by deltaTime covers that fraction of the remaining gap each frame, so the motion
        // slows as it nears the target. x and z are forced to 0.
        ObjUp.transform.localPosition = new Vector3(0, Mathf.Lerp(ObjUp.transform.localPosition.y, m_UpTrg, Time.deltaTime), 0); 
        ObjDw.transform.localPosition = new Vector3(0, Mathf.Lerp(ObjDw.transform.localPosition.y, m_DwTrg, Time.deltaTime), 0); 
    }

    public void Open() {
        m_UpTrg = m_UpOff;
        m_DwTrg = m_DwOff;
    }

    public void Close() {
        m_UpTrg = m_UpStr;
        m_DwTrg = m_DwStr;
    }
}
