namespace Utils
{
    public enum Sections
    {
        WallAir
    }
}
