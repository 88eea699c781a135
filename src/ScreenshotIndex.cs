/*
 * Screenshot slots: None is 0, and One to Three equal 1 to 3.
 */
namespace Bleed_II
{
    public enum ScreenshotIndex
    {
        None = 0,
        One,
        Two,
        Three
    }
}
