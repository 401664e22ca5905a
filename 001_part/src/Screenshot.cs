/*
 * Captures a screenshot when a configured key is pressed, either through Unity's built-in screen
 * capture or by rendering the attached camera into an offscreen texture of a chosen size and
 * saving it as a PNG. Start allocates both textures once, Update polls the key and picks the
 * capture path, and both paths take their file name from GetNextFileName.
 */
using System;
using UnityEngine;
using System.IO;

[Serializable]
public class Screenshot : MonoBehaviour
{
    public ScreenShotType shotType = ScreenShotType.RenderToTexture;
    /// <summary>
    /// Width and height apply only to the render-to-texture path and are read at Start, so later
    /// edits do not resize the textures.
    /// </summary>
    public int shotWidth = 4096;
    public int shotHeight = 4096;
    public string screenshotKey = "y";
    public SaveLocation shotDestination = SaveLocation.SameAsApplication;
    
    private int shotNumber = 1;
    private string shotPath;
    private RenderTexture cameraTexture;
    private Texture2D shotTexture;
    
    public void Start()
    {
        // The 24 requests a depth buffer so the camera renders with depth testing.
        cameraTexture = new RenderTexture(shotWidth, shotHeight, 24);
        shotTexture = new Texture2D(shotWidth, shotHeight, TextureFormat.RGB24, false);
    }
    
    public void Update()
    {
        if (Input.GetKeyDown(screenshotKey))
        {
            if (shotType == ScreenShotType.RenderToTexture)
                TakeTextureScreenshot();
            else
                TakeRegularScreenshot();
        }
    }
    
    public void TakeRegularScreenshot()
    {
        Application.CaptureScreenshot(GetNextFileName());
    }
    
    public void TakeTextureScreenshot()
    {
        camera.targetTexture = cameraTexture;
        camera.Render();
        
        // ReadPixels copies from whichever RenderTexture is active, so the camera's texture is
        // made active for the read and the previous one is restored afterwards.
        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = cameraTexture;
        shotTexture.ReadPixels(new Rect(0, 0, shotWidth, shotHeight), 0, 0);
        RenderTexture.active = previousActive;
        
        byte[] bytes = shotTexture.EncodeToPNG();
        File.WriteAllBytes(GetNextFileName(), bytes);
        
        // Clearing the target sends the camera's output back to the screen.
        camera.targetTexture = null;
    }
    
    public string GetNextFileName()
    {
        // The folder is resolved once and cached, so the day-named subfolder stays fixed for this
        // component's lifetime. SameAsApplication gives a relative Screenshots folder, and any
        // other value, including HomeFolder, uses Documents.
        if (shotPath == null)
        {
            if (shotDestination == SaveLocation.SameAsApplication)
                shotPath = string.Empty;
            else if (shotDestination == SaveLocation.Desktop)
                shotPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            else if (shotDestination == SaveLocation.Documents)
                shotPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            else if (shotDestination == SaveLocation.Pictures)
                shotPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            else
                shotPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            
            shotPath = Path.Combine(shotPath, "Screenshots");
            if (!Directory.Exists(shotPath))
                Directory.CreateDirectory(shotPath);
            
            shotPath += "/" + DateTime.Now.ToString("yyyy-MM-dd");
            if (!Directory.Exists(shotPath))
                Directory.CreateDirectory(shotPath);
        }
        
        string fileName = shotPath + "/Screenshot_" + shotNumber.ToString("0000") + ".png";
        
        // Existing files are skipped by counting upward, and the number is zero-padded: 7 gives
        // Screenshot_0007.png.
        while (File.Exists(fileName))
        {
            shotNumber++;
            fileName = shotPath + "/Screenshot_" + shotNumber.ToString("0000") + ".png";
        }
        
        return fileName;
    }
}

[Serializable]
public enum ScreenShotType
{
    Regular = 0,
    RenderToTexture = 1
}

[Serializable]
public enum SaveLocation
{
    SameAsApplication = 0,
    Desktop = 1,
    Documents = 2,
    Pictures = 3,
    HomeFolder = 4
}
