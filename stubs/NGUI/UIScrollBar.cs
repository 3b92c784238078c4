// Stands in for NGUI's UIScrollBar (a UISlider).
public class UIScrollBar : UISlider
{
}
