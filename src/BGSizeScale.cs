/*
 * Scales a background root and its child images to fit the current screen, sets orthographic
 * camera sizes, and pins UI objects to screen corners and edge midpoints, all once in Start. The
 * scale factors are the screen size divided by the reference size w by h. Flags choose between
 * stretching, a uniform fit by width or by height, or a per-child correction under a root scaled
 * uniformly by width. Camera sizes are set before the anchor positions are computed, so the
 * screen-to-world conversions use the new camera size.
 */
using UnityEngine;

public class BGSizeScale : MonoBehaviour {

	public GameObject nullGO;
    /// <summary>
    /// Reference layout size in pixels; Start divides the screen width and height by these to get
    /// the scale factors.
    /// </summary>
    public float w;
	public float h;

    public Camera camera;

	public bool bgReSizeEnable = true;
	public bool fill = true;
	public bool wide = true;
	
	public bool mainCameraReSize = true;
	
	/// <summary>
	/// Read only when isAutoPerfectAndBgs is true: true stretches each child in bgs to the full
	/// screen, false scales every child uniformly.
	/// </summary>
	public bool isAutoPerfectAndFillBgs = true;
    public bool isAutoPerfectAndBgs;
    /// <summary>
    /// When true, the z scale follows the y factor of the same branch; when false, z is always 1.
    /// </summary>
    public bool isZscale;
	
	float bgWidth;
	float bgHeight;
	
	public GameObject[] bgs;

	/// <summary>
	/// Start overwrites this on every branch whenever bgReSizeEnable is true, so an Inspector value
	/// survives only when resizing is off.
	/// </summary>
	public float Zsize = 1f;
	
	
	/// <summary>
	/// Objects moved to a screen anchor in Start; only x and y change, and each object keeps its
	/// own z.
	/// </summary>
	public GameObject[] uipos_downcenter;
	public GameObject[] uipos_downleft;
	public GameObject[] uipos_downright;
	public GameObject[] uipos_upcenter;
	public GameObject[] uipos_upleft;
	public GameObject[] uipos_upright;
	
	
	void Start () 
	{
		
		// Example: a 1920x1200 screen with w 960 and h 540 gives bgWidth 2 and bgHeight about
		// 2.22.
		bgWidth = Screen.width/w;
		bgHeight = Screen.height/h;
		
		
		float width = 0f;
		float height = 0f;
        
        Camera tempCamera = null;
        
        // The size comes from the assigned camera, or from Camera.main when none is set; the same
        // camera is kept for the anchor conversions below.
        if(camera)
        {		
            width = camera.GetScreenWidth();
            height = camera.GetScreenHeight();

            tempCamera = camera;
        }
        else
        {   
          
            width = Camera.main.GetScreenWidth();
            height = Camera.main.GetScreenHeight();

            tempCamera = Camera.main;
        }
		
	
		if(bgReSizeEnable)
		{
			// On this path the root gets a uniform bgWidth scale and each child supplies the rest,
			// so a child's world scale is its local scale times bgWidth.
			if(isAutoPerfectAndBgs)
			{
                if (isAutoPerfectAndFillBgs)
                {
                    if (bgs != null)
                    {
                        for (int i = 0; i < bgs.Length; i++)
                        {                           

                            if(isZscale)
                            {
                                // With the root's z scale at bgWidth, this gives the child a world
                                // z of bgHeight.
                                Zsize = (1f/bgWidth)*bgHeight;
                            }
                            else
                            {   
                                Zsize = 1f;
                            }

							// Fill: with the root scaled by bgWidth, x comes to the screen width and y
							// to the screen height, so the aspect may change.
							bgs[i].transform.localScale = new Vector3((1f / bgWidth) * bgWidth, (1f / bgWidth) * bgHeight, Zsize);
                        }
                    }
                }
                else
                {
                    if (bgs != null)
                    {
                        for (int i = 0; i < bgs.Length; i++)
                        {
                           
                            if (isZscale)
                            {
                                Zsize = (1f/bgWidth)*bgHeight;
                            }
                            else
                            {   
                                Zsize = 1f;
                            }

                            // Uniform fit by height: both axes get bgHeight/bgWidth, about 1.11 in
                            // the example; times the root's 2, that gives about 2.22 on both axes,
                            // so the child keeps its aspect.
                            bgs[i].transform.localScale = new Vector3((1f / bgWidth) * bgHeight, (1f / bgWidth) * bgHeight, Zsize);
                        }
                    }
                }
                
				// The root scaled here is nullGO when it is assigned, and this object otherwise;
				// children run before the root, but only the product of the two scales matters.
				if(nullGO == null)
				{
                    if (isZscale)
                    {
                        Zsize = bgWidth;
                    }
                    else
                    {   
                        Zsize = 1f;
                    }

					this.transform.localScale = new Vector3(bgWidth,bgWidth,Zsize);					
				}
				else
				{
                    if (isZscale)
                    {
                        Zsize = bgWidth;
                    }
                    else
                    {   
                        Zsize = 1f;
                    }

					nullGO.transform.localScale = new Vector3(bgWidth,bgWidth,Zsize);					
				}	
				
			}
			else
			{
			
				// Without per-child correction, one scale goes on the root: fill stretches to
				// (bgWidth, bgHeight), wide fits uniformly by width, and otherwise the root fits
				// uniformly by height; fill takes precedence when both fill and wide are true.
				if(nullGO == null)
				{
                    if (bgReSizeEnable)
                    {
                        if (fill)
                        {
                            if (isZscale)
                            {
                                Zsize = bgHeight;
                            }
                            else
                            {
                                Zsize = 1f;
                            }

                            this.transform.localScale = new Vector3(bgWidth, bgHeight, Zsize);
                        }
                        else if (wide)
                        {
                            if (isZscale)
                            {
                                Zsize = bgWidth;
                            }
                            else
                            {
                                Zsize = 1f;
                            }

                            // In the example, wide gives a uniform 2, while the height fit below
                            // gives a uniform 2.22.
                            this.transform.localScale = new Vector3(bgWidth, bgWidth, Zsize);
                        }
                        else
                        {
                            if (isZscale)
                            {
                                Zsize = bgHeight;
                            }
                            else
                            {
                                Zsize = 1f;
                            }

                            this.transform.localScale = new Vector3(bgHeight, bgHeight, Zsize);
                        }
                    }
				}
				else
				{
					if(bgReSizeEnable)
					{
						if(fill)
						{
                            if (isZscale)
                            {
                                Zsize = bgHeight;
                            }
                            else
                            {   
                                Zsize = 1f;
                            }

							nullGO.transform.localScale = new Vector3(bgWidth,bgHeight,Zsize);						
						}
						else if(wide)
						{
                            if (isZscale)
                            {
                                Zsize = bgWidth;
                            }
                            else
                            {   
                                Zsize = 1f;
                            }

							nullGO.transform.localScale = new Vector3(bgWidth,bgWidth,Zsize);					
						}
						else
						{
                            if (isZscale)
                            {
                                Zsize = bgHeight;
                            }
                            else
                            {   
                                Zsize = 1f;
                            }

							nullGO.transform.localScale = new Vector3(bgHeight,bgHeight,Zsize);						
						}	
					}
				}				
			}
		}		
		
		// An orthographic size of half the screen height makes one world unit span one pixel
		// vertically; Screen.height/2 is integer division, so a height of 1081 gives 540.
		if(camera)
		{
			camera.orthographicSize = Screen.height/2;		
		}
		
		// Both resizes run before the anchor loops, so ScreenToWorldPoint below works with the new
		// size.
		if(mainCameraReSize)
		{
			Camera.main.orthographicSize = Screen.height/2;		
		}
		
		
		Vector3 pos = Vector3.zero;
        Vector3 worldpos = Vector3.zero;
		
		// Screen coordinates start at the bottom-left, so y 0 is the bottom edge and y equal to
		// height is the top edge; width and height are the camera's values read above, not
		// Screen.width and Screen.height.
		if(uipos_downcenter !=null)
		{
			for(int i=0;i< uipos_downcenter.Length;i++)
			{
				// The point does not depend on i, so every object in the array goes to the same
				// place; an empty array moves nothing.
				pos = new Vector3(width/2,0f,0f);						
                worldpos = tempCamera.ScreenToWorldPoint(pos);
                uipos_downcenter[i].transform.position = new Vector3(worldpos.x, worldpos.y, uipos_downcenter[i].transform.position.z);
		
			}
		}

        if (uipos_downleft != null)
        {
            for (int i = 0; i < uipos_downleft.Length; i++)
            {
                // The screen origin maps to the bottom-left corner of the camera's view.
                pos = new Vector3(0, 0, 0);
                worldpos = tempCamera.ScreenToWorldPoint(pos);
                uipos_downleft[i].transform.position = new Vector3(worldpos.x, worldpos.y, uipos_downleft[i].transform.position.z);

            }
        }

        if (uipos_downright != null)
        {
            for (int i = 0; i < uipos_downright.Length; i++)
            {
                pos = new Vector3(width, 0, 0);
                worldpos = tempCamera.ScreenToWorldPoint(pos);
                uipos_downright[i].transform.position = new Vector3(worldpos.x, worldpos.y, uipos_downright[i].transform.position.z);

            }
        }

		if(uipos_upcenter !=null)
		{
			for(int i=0;i< uipos_upcenter.Length;i++)
			{
				// Top edge midpoint: half the width across, the full height up.
				pos = new Vector3(width/2,height,0f);						
                worldpos = tempCamera.ScreenToWorldPoint(pos);
                uipos_upcenter[i].transform.position = new Vector3(worldpos.x, worldpos.y, uipos_upcenter[i].transform.position.z);
		
			}
		}
        if (uipos_upleft != null)
        {
            for (int i = 0; i < uipos_upleft.Length; i++)
            {
                pos = new Vector3(0, height, 0);
                worldpos = tempCamera.ScreenToWorldPoint(pos);
                uipos_upleft[i].transform.position = new Vector3(worldpos.x, worldpos.y, uipos_upleft[i].transform.position.z);

            }
        }

        if(uipos_upright !=null)
		{
			for(int i=0;i< uipos_upright.Length;i++)
			{
				// The top-right corner, at full width and full height, is the point opposite the
				// origin used for downleft.
				pos = new Vector3(width,height,0);						
                worldpos = tempCamera.ScreenToWorldPoint(pos);
                uipos_upright[i].transform.position = new Vector3(worldpos.x, worldpos.y, uipos_upright[i].transform.position.z);
		
			}
		}
	
	}
	
	void Update () 
	{
	
	}
}
