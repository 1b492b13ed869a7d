/*
 * Drives a loading view that checks the Google connection each time it is enabled and can only be
 * hidden once its splash overlay is gone. EnableView starts a coroutine that shows the connection
 * error text while the connection state is NoConnection. IsReadyForHiding waits for the overlay to
 * become null before handing the callback to the base view.
 */
using UnityEngine;
using System.Collections;
using Think.Data.Models;
using System.Collections.Generic;
using Think;
using UnityEngine.UI;

public class LoadingView : BaseView
{
    public static bool HaveLoaded = false;

	private float baseSpeed;
	private List<string> loadingEnums;

    public GameObject SplashOverlay;

	public float BaseTime = 3;
	public float LoadFailTime = 100;

	[Header ( "Connection Error" )]
	public Text ConnectionError;
	

    void Start()
    {
        // With the default BaseTime of 3 this gives 100 / 3 ≈ 33.33.
        baseSpeed = (100 / BaseTime);
    }
	
	void Awake (  )
	{
		loadingEnums = new List<string> ( );
		// Holds every name declared in AppStateManager.AppStates, in declaration order.
		loadingEnums.AddRange( System.Enum.GetNames(typeof(AppStateManager.AppStates)) );
		base.Awake ( );
	}

    void OnDisable()
    {

    }

    public override void UpdateView ( System.Nullable<System.Guid> id = null )
    {
		ContentLoaded ( );
    }

	public override void EnableView ( )
	{
		StartCoroutine ( AwaitGoogleConnection ( ) );
		base.EnableView ( );
	}

	IEnumerator AwaitGoogleConnection ( )
	{
		ConnectionManager.Instance.CheckGoogleConnection ( );

		// The state is first read five seconds after the check starts, so a quick result is still
		// only acted on after that delay.
		yield return new WaitForSeconds ( 5f );
		
		while( ConnectionManager.Instance.GoogleConnection == GoogleConnectionState.Working )
		{
			yield return null;
		}
		// The error text is shown only for NoConnection, and it stays up until the state becomes
		// Connected.
		if ( ConnectionManager.Instance.GoogleConnection == GoogleConnectionState.NoConnection )
		{
			ConnectionError.gameObject.SetActive ( true );
			while ( ConnectionManager.Instance.GoogleConnection != GoogleConnectionState.Connected )
			{
				yield return null;
			}
			ConnectionError.gameObject.SetActive ( false );
		}

		yield return null;
	}

	public override void IsReadyForHiding ( System.Action<bool> callback = null )
	{
        StartCoroutine(WaitForSplash(callback));
    }

    IEnumerator WaitForSplash(System.Action<bool> callback = null)
    {
        // Unity's null comparison also treats a destroyed object as null, so the loop ends once
        // the overlay is destroyed or left unassigned.
        while (SplashOverlay != null)
        {
            yield return null;
        }

        yield return null;
        

        base.IsReadyForHiding(callback);
        yield return null;
    }
}
