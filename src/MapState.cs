/// <summary>What the map is doing; free, the default, is the only state that takes stage taps.</summary>
public enum MapState
{
    free,
    cameraMove,
    headMove,
    openBtn,
    animation,
}
