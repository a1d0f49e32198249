/*
 * Renders this camera into a 300 by 300 texture shown by a RawImage, and in LateUpdate, after
 * other movement, keeps it at the chosen character's position plus offset with aspect aspX over
 * aspY.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinimapCamera : MonoBehaviour
{ 
    public Transform Target; //The reference for the position
    RenderTexture snapshot;
    public RawImage minimapTexture;
    public float aspX;
    public float aspY;
    public Vector3 offset;
    
    
    public GameplayCharacterManager characterManager;
    void Start()
    {
        snapshot = new RenderTexture(300,300,16,RenderTextureFormat.ARGB32);
        GetComponent<Camera>().targetTexture = snapshot;
        minimapTexture.texture = snapshot;
        Target = characterManager.SelectCharacter().transform;
    }
    void LateUpdate()
    {
        GetComponent<Camera>().aspect =  aspX/aspY;
        
        transform.position = Target.position+offset; 
    }
    void OnDestroy()
    {
        // Frees the render texture's GPU resources.
        snapshot.Release();
    }
}
