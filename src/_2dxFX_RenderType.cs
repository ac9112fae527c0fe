/// <summary>
/// Selects the render target: sprite renderer (0) or UI Image (1).
/// </summary>
public enum _2dxFX_RenderType {
    SpriteRenderer = 0,
    UGUI_Image = 1
}
