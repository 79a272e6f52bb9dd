// Stand-in for NGUI's UIScrollBar: a progress bar whose value is the scroll position.
public class UIScrollBar : UIProgressBar
{
}
