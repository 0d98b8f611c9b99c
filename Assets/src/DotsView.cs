/*
 * Draws a bordered circle around each of a set of world points on top of the camera image. Init
 * stores the points; each frame OnRenderImage projects them to screen pixels, hands them to the
 * shader as _CirclePositions0, _CirclePositions1 and so on, and blits the image through the
 * material.
 */
using UnityEngine;

public class DotsView : MonoBehaviour {
	
	[SerializeField]
	private float radius = 60.0f;
	[SerializeField]
	private float borderWidth = 6;
	[SerializeField]
	private Color col = new Color(0.3f,0.3f, 0.3f, 0f);

	private Material material;

	private Camera cam;
	private Vector2[] positions;
	private Vector2[] circlePositionsToPass;
	private bool isInited;
	
	void Awake() {
		material = new Material(Shader.Find("Velnezo/WOC/DotShader"));
		cam = GetComponent<Camera>();
	}
	
	void OnDestroy() {
		if(material != null) {
			Destroy(material);
		}
	}
	
	/// <summary>
	/// Only x and y are kept, so points are projected with z zero; until Init runs, OnRenderImage
	/// draws no circles.
	/// </summary>
	public void Init(Vector3[] pos) {
		positions = new Vector2[pos.Length];		
		for(var i = 0; i < pos.Length; i++) {
			positions[i] = pos[i];
		}
		
		circlePositionsToPass = new Vector2[pos.Length];
		isInited = true;
	}
	
	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if(!isInited) {
			Graphics.Blit(source, destination);
			return;
		}
		
		for(var i = 0; i < positions.Length; i++) {
			circlePositionsToPass[i] = cam.WorldToScreenPoint(positions[i]);
		}
		
		material.SetInt("_CircleCount", circlePositionsToPass.Length);		
		for(var i = 0; i < circlePositionsToPass.Length; i++) {
			Vector4 pos = new Vector4(circlePositionsToPass[i].x, circlePositionsToPass[i].y);
			material.SetVector("_CirclePositions" + i, pos);
		}
		material.SetFloat("_CircleRadius", radius);
		material.SetFloat("_BorderWidth", borderWidth);
		material.SetColor("_Color", col);
		
		
		material.SetTexture("_MainTex", source);
		Graphics.Blit(source, destination, material);
	}
}
