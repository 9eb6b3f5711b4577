// Stands in for the Uniflow photo gallery package: a row of thumbnails made from a list of
// pictures, one of them selected; a change of selection is told to the handler.
using System.Collections.Generic;
using UnityEngine;

public class UniflowThumbnail
{
	public Texture2D photo;
}

public class UniflowGallery : MonoBehaviour
{
	public delegate void SelectedThumbnailUpdateHandler(UniflowGallery gallery, UniflowThumbnail thumbnailPrevious, UniflowThumbnail thumbnailSelected);

	public List<Texture2D> photoList = new List<Texture2D>();

	public event SelectedThumbnailUpdateHandler onSelectedThumbnailUpdateHandler;

	public int selectedThumbnail { get; private set; }

	// What a swipe or tap on a thumbnail does: an index past either end stops at that end.
	public void SelectThumbnail(int index)
	{
		if (photoList.Count == 0)
			return;
		index = Mathf.Clamp(index, 0, photoList.Count - 1);
		if (index == selectedThumbnail)
			return;
		UniflowThumbnail previous = Thumbnail(selectedThumbnail);
		selectedThumbnail = index;
		if (onSelectedThumbnailUpdateHandler != null)
			onSelectedThumbnailUpdateHandler(this, previous, Thumbnail(index));
	}

	UniflowThumbnail Thumbnail(int index)
	{
		return new UniflowThumbnail { photo = index < photoList.Count ? photoList[index] : null };
	}
}
