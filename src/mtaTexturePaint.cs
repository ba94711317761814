/*
 * Lets the player wipe this object's main texture by lowering pixel alpha under a brush stamp, but
 * only while the plan timer gives the interaction at _ExecutionOrder its turn. When the pointer is
 * released and _RemainUnclean is set, the wiped area fades back toward a pixel copy taken in
 * Start. Stamped areas are merged into _rectUpdate, so the fade reads and writes just that block.
 * IsCleared tests by raycast whether a spot has been wiped, and OnDestroy writes the saved copy
 * back into the texture.
 */
using UnityEngine;

public class mtaTexturePaint : MonoBehaviour {
	
	// config variables
	public	cyrodorC_PlanTimer 	_PlanTimer;
	public	Texture2D 		_BrushTexture;
	public	Camera			_Camera;
	public	int				_ExecutionOrder		= -1;
	public	bool			_RemainUnclean		= true;
	
	public Vector3 _FarVector = Vector3.zero;
	
	// internal variables
	private Texture2D	_LocalImageCopy;
	private float 		_fBlend		= 1.0f;
	private Rect		_rectUpdate;
	private bool		_bInitRect	= true;
	private bool		_bIsTouched	= false;
	
	//-------------------------------------------

	private bool	bDrawGizmo	= false;
	private Ray		gizRay;
	
	public bool Enabled { get; set; }

	void Start()
	{
		cyrodorDebug.Assert(!(_ExecutionOrder == -1), 	gameObject.name + " Specify the executio order");
		cyrodorDebug.Assert(_PlanTimer != null, 		gameObject.name + " Specify the plantimer for this interaction");
	
		Renderer	rend = renderer; // just to save
		Texture2D	tex	= rend.material.mainTexture as Texture2D;

		// Pixel copy of the starting texture, read both by the fade and by OnDestroy.
		_LocalImageCopy	= Instantiate(tex) as Texture2D;
		
		Enabled			= false;	// default
	}
	
	public void	SetRemainUnclean(bool	bRemainUnclean)
	{
		_RemainUnclean	= bRemainUnclean;
	}
	
	public bool IsCleared(Vector3 position, Vector3 forward)
	{
		Texture2D	tex		= renderer.material.mainTexture as Texture2D;
		Vector2		pixelUV = new Vector2();

		RaycastHit	hit;
		if (!Physics.Raycast(position, forward, out hit))
			return false;
	
		// Only a hit on this object's own collider reads its texture.
		if (gameObject != hit.collider.gameObject)
			return false;
	
		Renderer			rend		= hit.transform.GetComponent<Renderer>();
		MeshCollider		meshCollider= hit.collider as MeshCollider;
		
		if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
			return false;
	
		pixelUV	 = hit.textureCoord;
		pixelUV.x *= tex.width;
		pixelUV.y *= tex.height;
		
		// A pixel counts as wiped once its alpha is under 0.1; UV (0.5, 0.25) on a 256 by 256
		// texture reads pixel (128, 64).
		return	tex.GetPixel((int)pixelUV.x , (int)pixelUV.y).a < 0.1f;
	}
	
	public bool IsCleared(Transform t)
	{
		return IsCleared(t.position, t.forward);
	}
	
	bool ScreenToTexUV(Vector2 vScreen, ref Vector2 pixelUV)
	{
		bDrawGizmo = true;

		RaycastHit	hit;
		Ray	cameraRay	= _Camera.ScreenPointToRay(vScreen);
		// Moves the ray start forward by _FarVector.z along its own direction, so colliders nearer
		// than that are not hit.
		cameraRay.origin += cameraRay.direction * _FarVector.z;
		
		gizRay = cameraRay;
		
		if (!Physics.Raycast(cameraRay, out hit))
			return false;
	
		if (gameObject != hit.collider.gameObject)
			return false;
	
		Renderer			rend		= hit.transform.GetComponent<Renderer>();
		MeshCollider		meshCollider= hit.collider as MeshCollider;
		
		if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
			return false;
	
		// check of brush is null (check moved at the very end)
		if(_BrushTexture == null)
			return false;
		
		// Returned in 0..1 UV space; Update scales it to pixels.
		pixelUV		= hit.textureCoord;
		
		return true;
	}
	
	void OnDrawGizmos()
	{
		if(bDrawGizmo)
		{
			Gizmos.DrawRay(gizRay);
			bDrawGizmo = false;

		}
	}
	
	void OnDestroy()
	{
		Color[]	colArr = _LocalImageCopy.GetPixels();
		
		Texture2D	tex			= renderer.material.mainTexture as Texture2D;
		tex.SetPixels( colArr );
		tex.Apply();
		Destroy(_LocalImageCopy);
	}
	   
	void Update()
	{
		if(!_PlanTimer.Interactions()[_ExecutionOrder].IsMyTurn())
			return;
			
		
		Texture2D	tex		= renderer.material.mainTexture as Texture2D;
		
		// here we take care of the fading if the mouse is released		
		
		if(!Input.GetMouseButton(0))
		{
			if(_RemainUnclean)
			{
				// Eases _fBlend toward 1 each frame; once it passes 0.9 the fade stops and the
				// next stroke starts a fresh rectangle.
				_fBlend = Mathf.Lerp(_fBlend, 1.0f, Time.deltaTime/1.0f);
				if(_fBlend > 0.9f)
				{
					_bInitRect = true;
					return;
				}
				
				Color[] colArr = tex.GetPixels((int)_rectUpdate.x, (int)_rectUpdate.y, (int)_rectUpdate.width, (int)_rectUpdate.height);
				Color[] colL   = _LocalImageCopy.GetPixels((int)_rectUpdate.x, (int)_rectUpdate.y, (int)_rectUpdate.width, (int)_rectUpdate.height);

				// The weight is _fBlend to the fourth, so restoration starts slow: at 0.5 each
				// pixel moves only 0.0625 of the way back per frame.
				for(int i = 0; i < colArr.Length; i++)
					colArr[i] = Color.Lerp(colArr[i], colL[i], Mathf.Pow(_fBlend, 4));
				
				tex.SetPixels((int)_rectUpdate.x, (int)_rectUpdate.y, (int)_rectUpdate.width, (int)_rectUpdate.height, colArr);
				tex.Apply();
			}
		}
		else // brush down
		{
			// added this way to cover either mouse down and finger down
			Vector2 v2Delta = new Vector2();
			mtaHelpers.GetDeltaPosition(ref v2Delta);
			
			// No stamp is made while the pointer is still.
			if(Mathf.Approximately(v2Delta.magnitude, 0))
				return;
			
			Vector2 pixelUV = new Vector2();
			if (!ScreenToTexUV(Input.mousePosition, ref pixelUV))
				return;

			// calculation			
			pixelUV.x	*= tex.width;
			pixelUV.y	*= tex.height;

			float	halfWidth	= _BrushTexture.width/2;
			float	halfHeight	= _BrushTexture.height/2;
			
			// Keeps the whole brush on the texture: with a 512-pixel texture and a 64-pixel brush
			// the centre is held in 32..480, so fromX stays in 0..448.
			pixelUV.x	= Mathf.Clamp(pixelUV.x, halfWidth, tex.width - halfWidth);
			pixelUV.y	= Mathf.Clamp(pixelUV.y, halfHeight, tex.height - halfHeight);

			// and paint		
			int fromX = (int)(pixelUV.x) - (int)(halfWidth);
			int fromY = (int)(pixelUV.y) - (int)(halfHeight);
			
			UpdateRect(fromX, fromY, ref _BrushTexture);	
			_bIsTouched	= true;
			
			for (int x = 0; x < _BrushTexture.width; x++)
			{
				for (int y = 0; y < _BrushTexture.height; y++)
				{					
					int texX =  fromX + x;
					int texY =  fromY + y;
										
					if (!IsWithinRange(texX, 0, tex.width - 1))
						continue;
					
					if (!IsWithinRange(texY, 0, tex.height - 1))
						continue;
					
					Color	colMain		= tex.GetPixel(texX, texY);

					// when alpha is null
					if(Mathf.Approximately(colMain.a, 0)) // ie. colored it's eq 1
						continue;
				
					Color	colBrush		= _BrushTexture.GetPixel(x, y);

					// Brush alpha removes a share of what remains: alpha 1 under brush alpha 0.75
					// becomes 0.25, and a second pass gives 0.0625.
					colMain.a		*=	(1 - colBrush.a);
					
					tex.SetPixel(texX, texY, colMain);
				}
			}
			tex.Apply();
			
			// Restarts the fade from zero, so it begins again after the pointer is released.
			_fBlend = 0.0f;
		} // if(!Input.GetMouseButton(0))
	}

	public bool	IsTouched()
	{
		return _bIsTouched;
	}

	void	UpdateRect(int x, int y, ref	Texture2D	brush)
	{
		int	width	= brush.width;
		int	height	= brush.height;
		
		if(_bInitRect)
		{
			_rectUpdate.Set (x, y, width, height);
			_bInitRect	= false;
		}
		else
		{
			// Grows the rectangle to the union of itself and the new stamp: (10,10,64,64) joined
			// with a 64-pixel stamp at (50,20) becomes (10,10,104,74).
			float left 	= Mathf.Min(_rectUpdate.x, x);
			float right 	= Mathf.Max (_rectUpdate.x + _rectUpdate.width, x + width);
			float top 	= Mathf.Min(_rectUpdate.y, y);					
			float bottom 	= Mathf.Max (_rectUpdate.y + _rectUpdate.height, y + height);

			_rectUpdate.Set(left, top, right - left, bottom - top);		
		}
	}
	
	static	bool	IsWithinRange(float			val,
					   float			lRange,
					   float 			uRange)
	{
		// Both bounds are inclusive.
		if(val < lRange)
			return false;
		
		if(val > uRange)
			return false;
		
		return true;
	
	}
}
