/*
 * Handles a tap by casting a ray from the tapped screen point. If the paint surface reports that
 * spot cleared, it casts again from just past this object to find a touch-behaviour object. It
 * then triggers that object and reports it to the plan timer's dummy interaction.
 */
using UnityEngine;

public class mta_EP18_P05 :  MonoBehaviour
{
   
    public Camera _SceneCam;
	
	mtaTexturePaint TexturePaintObject;
    
    // Use this for initialization
    void Start()
    {
		TexturePaintObject = GetComponent<mtaTexturePaint>();
    }

    
    public void mta_OnTouchPhalene(Vector2 tapPos)
    {
        Vector3 fingerPos = new Vector3();
        fingerPos.x = tapPos.x;
        fingerPos.y = tapPos.y;
        Ray ray = _SceneCam.ScreenPointToRay(fingerPos);
        bool bCleared = TexturePaintObject.IsCleared(ray.origin, ray.direction);
        if ( !bCleared)
            return ;
        Vector3 mAnimOrigine = new Vector3();
        mAnimOrigine = ray.origin;
        // The second ray starts at this object's depth plus 1.1 along the ray direction, so it
        // begins beyond this object's plane.
        mAnimOrigine.z = this.transform.position.z;
        mAnimOrigine += ray.direction * 1.1f;
        RaycastHit mAnimHit;
        if (Physics.Raycast(mAnimOrigine, ray.direction, out mAnimHit))
        {
            cyrodorTouchToBehave mAnim = mAnimHit.collider.gameObject.GetComponent<cyrodorTouchToBehave>();
            if (mAnim == null)
                return;
            mtaC_DummyInteraction mSceneBehave = TexturePaintObject._PlanTimer.gameObject.GetComponent<mtaC_DummyInteraction>();
            if (mSceneBehave == null)
                return;
            mAnim.cyrodor_OnTouch();
            mSceneBehave.mta_ET_MultipleObjects(mAnimHit.collider.gameObject);
        }
    }
}
