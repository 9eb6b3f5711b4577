/// <summary>
/// Interface for objects that collect frames passed in as TPFameInfo through addFrame.
/// </summary>
public interface TPFrameHolder
{
	void addFrame(TPFameInfo frame);
}
