// Stand-in for the YouTube video service (YoutubeVideo asset): gives a video's URL at a quality.
public class YoutubeVideo
{
	public static YoutubeVideo Instance { get; } = new YoutubeVideo();

	// The URL of that video at that quality (in lines, e.g. 720).
	public string RequestVideo(string videoId, int quality)
	{
		return "https://www.youtube.com/watch?v=" + videoId + "&quality=" + quality + "p";
	}
}
