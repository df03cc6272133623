/*
 * Static project settings; strings default to empty and PreviewMode to false.
 */
namespace Engine;

public static class Project
{
    public static string RootPath { get; set; } = "";
    public static string StartScene { get; set; } = "";
    public static string Name { get; set; } = "";
    public static bool PreviewMode { get; set; }
}
