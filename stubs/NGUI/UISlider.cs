// Stands in for NGUI's UISlider (a UIProgressBar).
public class UISlider : UIProgressBar
{
}
