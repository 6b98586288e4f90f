namespace Other
{
    public enum CameraShot
    {
        Close,
        Far
    }
}
