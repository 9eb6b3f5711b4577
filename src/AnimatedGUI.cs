/**
To create animated labels:

1. Create a Gui Text/Texture. Attach a script from here: AnimatedGUI.
2. Insert Sprite/Billboard texture sheet where there are X numbers of columns and rows.
3. Insert number of frames that will play.
*/

using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GUITexture))]
public class AnimatedGUI : MonoBehaviour
{
    /***********************
      DECLARATIONS
    ***********************/
    #region Declarations
	public Texture2D SpriteSheet;
	public List<Texture2D> frames = new List<Texture2D>();
	public int Columns;
	public int Rows;
	public int NumOfFrames;
	public bool TopEdge;
	public bool RightEdge;

	public bool IsPlaying;
	public bool Repeating;

	public float FramesPerSecond;

	private float currentTime;
	private int tileWidth;
	private int tileHeight;

	private Texture2D currentTexture;

	public int BaseWidth = 2048;
    #endregion


    /***********************
      EVENTS
    ***********************/
    #region Events
    // Use this for initialization
	public void Start () 
	{	
		// Integer division, so a sheet of 1000 pixels in 3 columns gives tiles 333 wide and drops
		// the leftover pixels.
		tileWidth = SpriteSheet.width / Columns;
		tileHeight = SpriteSheet.height / Rows;
		
		// Scales the tile to the screen: a 512-pixel tile on a 1024-wide screen with BaseWidth
		// 2048 is drawn 256 wide.
		var scaleFactor = Screen.width / (float)BaseWidth;

		Rect pixelInset = new Rect();
		pixelInset.width = tileWidth * scaleFactor;
		pixelInset.height = tileHeight * (pixelInset.width / tileWidth);

		if(TopEdge)
		{
			// A negative offset anchors the label to the top or right edge, so it grows inward
			// from that edge.
			pixelInset.y = pixelInset.height * -1f;
		}
		if(RightEdge)
		{
			pixelInset.x = pixelInset.width * -1f;
		}
		guiTexture.pixelInset = pixelInset;
		
		currentTexture = new Texture2D(tileWidth, tileHeight);
		guiTexture.texture = currentTexture;

		// get sprite from sheet
		int currentRow = Rows - 1;
		int currentColumn = 0;

		// Copies NumOfFrames tiles; Update uses the same bound.
		for(int currentFrame = 0; currentFrame < NumOfFrames; currentFrame++)
		{
			int x = tileWidth * currentColumn;
			int y = tileHeight * currentRow;

			Color[] frameColors = SpriteSheet.GetPixels(x, y, tileWidth, tileHeight);
		
			var frame = new Texture2D(tileWidth, tileHeight);
			frame.SetPixels(0, 0, tileWidth, tileHeight, frameColors);
			frame.Apply();
			frames.Add(frame);

			if(currentColumn < Columns - 1)
			{
				currentColumn++;
			}
			else
			{
				currentColumn = 0;
				currentRow--;
			}
		}

		// The blank texture is shown no more once the first frame is.
		Destroy(currentTexture);
		Initialize();
	}

	void OnDestroy()
	{
		foreach(Texture2D frame in frames)
		{
			Destroy(frame);
		}
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// Each call starts a new coroutine that advances time once and then ends, so this acts as
		// a per-frame step.
		if (IsPlaying)
			StartCoroutine("UpdateOffset");
	}
    #endregion


    /***********************
      PUBLIC METHODS
    ***********************/
    #region Public Methods
	/// <summary> Resets the animation. </summary>
	public void Reset() 
	{
		IsPlaying = false;
		currentTime = 0;
	}

	public void Initialize()
	{
		currentTexture = frames[0];
		guiTexture.texture = currentTexture;
	}
    #endregion


    /***********************
      COROUTINES
    ***********************/
    #region Coroutines
	/// <summary> Scrolls the animation </summary>
	System.Collections.IEnumerator UpdateOffset() 
	{
		currentTime += Time.deltaTime;
		// Frame index grows with elapsed time: at 12 frames per second, 0.5s gives frame 6.
		int index = (int)(currentTime * FramesPerSecond);

		if(index < NumOfFrames)
		{
			currentTexture = frames[index];
			guiTexture.texture = currentTexture;
		}
		else
		{
			// Without Repeating, currentTime keeps growing and the animation holds on its last
			// frame.
			if(Repeating)
			{
				currentTime = 0;
			}
		}
		yield return null;
	}
	#endregion
}
