/*
 * Holds a case index that UI events set through ChangeCaseID.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseSelector : MonoBehaviour
{
    public int CaseId;
    public void ChangeCaseID(int caseId)
    {
        CaseId = caseId;
    }
}
