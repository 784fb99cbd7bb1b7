/*
 * Bundles a WWWForm, the host string it targets and an optional result delegate, which defaults to
 * null, into one object.
 */
using UnityEngine;
using LitJson;

public class TEPHPRequest
{
    public WWWForm requestForm;
    public string requestHost;
    public TEInstanceFunc.PublicRetDelegate requestRet;
    public TEPHPRequest(WWWForm form, string host, TEInstanceFunc.PublicRetDelegate del = null)
    {
        requestForm = form;
        requestHost = host;
        requestRet = del;
    }
}
