/*
 * Shows a movie texture through a GUITexture and plays its sound through a sibling AudioSource.
 * Play builds a GameObject carrying all three components and starts the Run coroutine. Run loads
 * the movie, lays out the texture and starts video and audio together. IsDone then reports when
 * playback has ended.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class cnMoviePlayer : MonoBehaviour
{
    MovieTexture m_Movie = null;
    WWW          m_Download;

    string m_FileName = null;

    bool hasStartedPlayback;


    /// <summary>
    /// False until a movie is assigned; true once Run has started playback and the movie is no
    /// longer playing.
    /// </summary>
    public bool IsDone()
    {
        if (m_Movie == null)
        {
            return false;
        }

        return hasStartedPlayback && !m_Movie.isPlaying;
    }

    static readonly bool bPlay = false; // 시네마 팩 완성 되면 true입니다.

    /// <summary>
    /// While bPlay is false, this returns null at once and creates no object.
    /// </summary>
    public static cnMoviePlayer Play(string name)
    {
        if (!bPlay)
            return null;

        GameObject go = new GameObject((name + "play"), typeof(AudioSource), typeof(cnMoviePlayer), typeof(GUITexture)) as GameObject;
        cnMoviePlayer mp = go.GetComponent(typeof(cnMoviePlayer)) as cnMoviePlayer;
        mp.m_FileName = name;
        mp.StartCoroutine( mp.Run() );
        return mp;
    }

    void OnDisable()
    {
        if (m_Movie)
        {
            m_Movie.Stop();
        }
        if (AssetLoader.UseWWW())
        {
            DestroyImmediate(m_Movie);
        }
        if (m_Download != null)
        {
            m_Download.Dispose();
        }
    }

    IEnumerator Run()
    {
        if (AssetLoader.UseWWW())
        {
            string path = AssetLoader.GetFullUrl("movie/" + m_FileName);
            m_Download = new WWW(path);

            m_Movie = m_Download.movie;

            // Yields one frame at a time until the streamed movie can play.
            while (!m_Movie.isReadyToPlay)
            {
                yield return 0;
            }
        }
        else
        {
            m_Movie = AssetLoader.Load("movie/" + m_FileName, typeof(MovieTexture), true, false, true) as MovieTexture;
        }

        guiTexture.texture   = m_Movie;
        transform.localScale = Vector3.zero;
        transform.position   = new Vector3(0.5f, 0.5f, 0.0f);

        // Zero scale with a pixel inset running from minus to plus the texture size draws the
        // movie at twice its size, centred on the viewport middle; a 640x360 movie covers a
        // 1280x720 rect.
        Rect pixInset = new Rect();
        pixInset.xMin = -((float)guiTexture.texture.width);
        pixInset.xMax = (float)guiTexture.texture.width;
        pixInset.yMin = -((float)guiTexture.texture.height);
        pixInset.yMax = (float)guiTexture.texture.height;
        guiTexture.pixelInset = pixInset;

        audio.clip = m_Movie.audioClip;
       
        hasStartedPlayback = true;
        m_Movie.Play();
        audio.Play();
    }

    public void Stop()
    {
        if (m_Movie)
        {
            m_Movie.Stop();
        }
        if (audio)
        {
            audio.Stop();
        }
    }
}
