/*
 * Lets the current user attach a login to their account, either by registering an email and
 * password or by connecting Facebook. OnEnable moves ProfileObjectToSnatch under this overlay,
 * shows the signup choice screen and clears the fields. DisableThis puts that object back, can
 * open the user page, and hides the overlay. The email path relies on the field validators writing
 * error text, which RegisterMail reads before it checks availability with the server and adds the
 * email and password. The Facebook path gets a token, verifies it, and then either connects it to
 * this account (Facebook update event, then user update event) or offers to log out and log in
 * with that Facebook account.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Prime31;

public class HelpConnectOverlay : MonoBehaviour {
	//Assigned
	public GameObject SignupScreen;
	public GameObject EmailInputScreen;
	public GameObject LoaderScreen;
	public RectTransform Background;

	public ThinkInputField Email;
	public ThinkInputField Password;
	public ThinkInputField ConfirmPassword;

	public Transform ProfileObjectToSnatch;
	/// <summary>
	/// Parent of ProfileObjectToSnatch, saved on enable so DisableThis can put it back. While it is
	/// null, DisableThis leaves the object where it is.
	/// </summary>
	private Transform _snatchParent;
	/// <summary>
	/// True only while the loader screen (3) shows during Facebook connect. BackgroundTab ignores
	/// taps then, so the overlay cannot be closed in the middle of a login.
	/// </summary>
	private bool _showingLoader = false;
	
	void Start () {
		// The validators write error text onto each field. RegisterMail later reads that text
		// through CurrentErrorText instead of validating again.
		Email.ValidationMethod = ValidateEmail;
		Password.ValidationMethod = ValidatePassword;
		ConfirmPassword.ValidationMethod = ValidateConfirmPassword;
	}
	
	public void BackgroundTab() {
		if(!_showingLoader)
			DisableThis(false);
	}
	
	void OnEnable() {
		_snatchParent = ProfileObjectToSnatch.parent;
		ProfileObjectToSnatch.SetParent(transform);
		
		// Each enable starts over: signup choice screen, loader flag cleared, all three inputs
		// empty.
		SwapScreen(1);
		_showingLoader = false;
		Email.Text = string.Empty;
		Password.Text = string.Empty;
		ConfirmPassword.Text = string.Empty;
	}
	
	/// <summary>
	/// Screen 1 is signup choice, 2 is email input and 3 is the loader. Any other value hides all
	/// three and uses the 520x600 size. For 3 the size is first set to 520x600 and then overridden
	/// to 520x300.
	/// </summary>
	private void SwapScreen(int screen) {
		SignupScreen.SetActive(screen == 1);
		EmailInputScreen.SetActive(screen == 2);
		LoaderScreen.SetActive(screen == 3);
		
		Background.sizeDelta = screen == 1 ? new Vector2(520f, 528f) : new Vector2(520f, 600f);
		if(screen == 3)
			Background.sizeDelta = new Vector2(520f, 300f);
	}
	
	public void FacebookRegisterClick() {
		ConnectFacebook();
	}
	
	public void StartEmailRegisterClick() {
		SwapScreen(2);
	}
	
	public void ConfirmRegisterEmailClick() {
		RegisterMail();
	}
	
	public void ProceedToProfileClick() {
		DisableThis(true);
	}
	
	
	//// Email registration GUI Validation
	void ValidateEmail() {
		// The check runs on a lower-cased copy. RegisterMail repeats it on the text as typed.
		bool result = RegexHelper.CheckEmail(Email.Text.ToLower());
		if(result)
			Email.SetValidationError(string.Empty);
		else
			Email.SetValidationError(LanguageManager.Instance.GetString("EMAIL_NOT_VALID_MSG"));
	}
	
	void ValidatePassword() {
		// A password of 5 characters sets the error and one of 6 clears it.
		bool result = Password.Text.Length >= 6;
		if(result)
			Password.SetValidationError(string.Empty);
		else
			Password.SetValidationError(LanguageManager.Instance.GetString("PASSWORD_TOO_SHORT_MSG"));
	}
	
	void ValidateConfirmPassword() {
		// Two empty fields count as a match. That is why RegisterMail rejects an empty password
		// separately.
		bool result = (ConfirmPassword.Text == Password.Text);
		if(result)
			ConfirmPassword.SetValidationError(string.Empty);
		else
			ConfirmPassword.SetValidationError(LanguageManager.Instance.GetString("LOGIN_PW_NOT_MATCH_HEADER"));
	}
	
	private void RegisterMail() {
		DebugManager.Log("HelpConnectOverlay sends InitiateRegister()");
		DebugManager.Log("Email: " + Email.Text);
		// The order of checks picks the message shown: empty fields first, then email or password
		// errors, then the confirm error. Only after all of them does anything go to the server.
		if (string.IsNullOrEmpty(Email.Text) || string.IsNullOrEmpty(Password.Text)) {
			NotificationManager.Instance.AddMessage(LanguageManager.Instance.GetString("LOGIN_REGISTER_ERROR_HEADER"),LanguageManager.Instance.GetString("LOGIN_REGISTER_ERROR_TEXT"));
		} else if (Email.CurrentErrorText != string.Empty || Password.CurrentErrorText != string.Empty) {
			NotificationManager.Instance.AddMessage(LanguageManager.Instance.GetString("LOGIN_WR_HEADER"),LanguageManager.Instance.GetString("LOGIN_WL_TEXT"));
		} else if (ConfirmPassword.CurrentErrorText != string.Empty) {
			NotificationManager.Instance.AddMessage(LanguageManager.Instance.GetString("LOGIN_PW_NOT_MATCH_HEADER"),LanguageManager.Instance.GetString("LOGIN_PW_NOT_MATCH_TEXT"));
		} else {
			
			// Match and email format are checked again here on the current text, not on the stored
			// error text.
			if(Password.Text != ConfirmPassword.Text) {
				NotificationManager.Instance.AddToaster(LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_PASSWORDS_DO_NOT_MATCH"));
				return;
			}
			
			if(!RegexHelper.CheckEmail(Email.Text)) {
				NotificationManager.Instance.AddToaster(LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_NOT_VALID"));
				return;
			}
			
			// Both callbacks compare the server's checked string with the field's current text. An
			// answer for an address the user has since edited is dropped silently.
			UserManager.Instance.CheckEmailAvailability(Email.Text,(Action<string>)delegate(string stringChecked) {
				if(Email.Text == stringChecked) {
					DebugManager.Log("Didn't get an answer from the server.");
					NotificationManager.Instance.AddMessage(string.Empty, LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_NO_SERVER_ANSWER"));
				}
			},(Action<bool, string>)delegate(bool isAvailable,string stringChecked) {
				if(Email.Text == stringChecked) {
					if(!isAvailable) {
						NotificationManager.Instance.AddMessage(string.Empty,LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_IN_USE"));
					} else {
						// The parameterless callback shows the generic error and closes without
						// the profile. The bool callback opens the profile only on true.
						UserManager.Instance.AddEmailAndPassword(Email.Text,Password.Text,delegate() {
							NotificationManager.Instance.AddToaster(LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_GENERIC_ERROR"));
							DisableThis(false);
						},(Action<bool>)delegate(bool result) {
							
							if(result) {
								// here we should close the down again and let the GUI catch up on the state
								NotificationManager.Instance.AddToaster(LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_CONNECTED"));
								DisableThis(true);
							} else {
								NotificationManager.Instance.AddToaster(LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_GENERIC_ERROR"));
								DisableThis(false);
							}
							
						});
					}
				}
			});
		}
	}
	//// Classic email GUI end ----
	
	private void DisableThis(bool proceedToProfile) {
		if(_snatchParent != null) {
			ProfileObjectToSnatch.SetParent(_snatchParent);
		}
		if(proceedToProfile)
			PageController.Instance.ShowUserPage(UserManager.Instance.CurrentUser, UserPage.UserPageEntry.Last);
		gameObject.SetActive(false);
	}
	
	////// Facebook connect
	private void ShowFBLoader(bool show) {
		// Async Facebook callbacks can arrive after the overlay has closed. In that case neither
		// the screen nor _showingLoader changes.
		if(gameObject.activeInHierarchy) {
			if(show) {
				SwapScreen(3);
				_showingLoader = true;
			} else {
				SwapScreen(1);
				_showingLoader = false;
			}
		}
	}
	
	public void ConnectFacebook() {
		ShowFBLoader(true);
		
		DebugManager.Log("Connect FB");
		string fbToken = FacebookCombo.getAccessToken();
		DebugManager.Log("FB Token present: " + !string.IsNullOrEmpty(fbToken));
		
		// An existing token is reused when the session is valid. Otherwise an interactive login
		// and a GetMe run first, and then the token is read again.
		if(!string.IsNullOrEmpty(fbToken) && FacebookCombo.isSessionValid()) {
			continueWithConnect(fbToken);
		} else {
			FacebookConnectionManager.Instance.LogIn(delegate(string error) {
				DebugManager.Log("FacebookConnectionManager.Instance.LogIn() returned: " + error);
				
				if(string.IsNullOrEmpty(error)) {
					FacebookConnectionManager.Instance.GetMe(delegate(string fbError, FacebookMeResult result) {
						DebugManager.Log("Facebook.instance.getMe() returned: " + fbError);
						if(string.IsNullOrEmpty(fbError)) {
							fbToken = FacebookCombo.getAccessToken();
							DebugManager.Log("FB Token present: " + !string.IsNullOrEmpty(fbToken));
							if(!string.IsNullOrEmpty(fbToken) && FacebookCombo.isSessionValid()) {
								continueWithConnect(fbToken);
							} else {
								DebugManager.Log("Error: After logging in with FB session is not valid or we have no FB token");
							}
						} else {
							DebugManager.Log("We had an error when getting Facebook-me");
							ShowFBLoader(false);
						}
					});
				} else {
					DebugManager.Log("We had an error when logging in with FB");
					ShowFBLoader(false);
				}
				
			});
		}
	}
	
	private void continueWithConnect(string fbToken) {
		DebugManager.Log("Starting verify FB");
		AuthenticationManager.Instance.VerifyFBToken(fbToken, delegate(bool isUsed) { 
			DebugManager.Log("Done verify FB, isUsed: " + isUsed);
			// When isUsed is false, the token is connected to the current account. Otherwise the
			// user is asked whether to log out and log in with it instead.
			if(!isUsed) {
				
				// The handler is subscribed before InitiateFBConnect so the update event cannot be
				// missed. OnFacebookUpdated removes the subscription itself.
				AuthenticationManager.FacebookConnectionUpdated += OnFacebookUpdated;
				AuthenticationManager.Instance.InitiateFBConnect();
	
			} else {
				NotificationManager.Instance.ShowOptionMessage(string.Empty, LanguageManager.Instance.GetString("NUDGE_FB_CONNECT_HAS_USER"),ButtonTextOption.Accept,ButtonTextOption.Cancel, delegate(bool didAccept) {
					if(didAccept) {
						// Navigation stays blocked from logout until the login result arrives.
						// Both outcomes clear the block.
						NavigationManager.ForceBlocknavigation = true;
						DebugManager.Log("Starting InitiateLogout");
						AuthenticationManager.Instance.InitiateLogout();
						DebugManager.Log("Starting InitiateFBLogin");
						AuthenticationManager.Instance.InitiateFBLogin(delegate(bool succeded, bool needsRegistration, string error) {
							NavigationManager.ForceBlocknavigation = false;
							if(succeded && !needsRegistration) {
								DebugManager.Log("Success B");
								PageController.Instance.CloseAllPages();
								DisableThis(false);
							} else {
								DebugManager.Log("Failure B");
								NotificationManager.Instance.AddMessage(string.Empty,LanguageManager.Instance.GetString("NUDGE_FB_LOGIN_ERROR") + error);
								DisableThis(false);
								NavigationManager.Instance.ShowView(Views.Login);
							}
						});					
					} else {
						ShowFBLoader(false);	
					}
				});
			}
		});
	}

	private void OnFacebookUpdated() {
		DebugManager.Log("Starting AddFacebookLogin");
		if(!string.IsNullOrEmpty(AuthenticationManager.Instance.AuthToken.FacebookToken)) {
			string firstNameFB = string.Empty;
			string lastNameFB = string.Empty;
			// The names are optional: on a GetMe error they stay empty strings and the Facebook
			// login is still added.
			FacebookConnectionManager.Instance.GetMe(delegate(string fbError, FacebookMeResult result) { 
				if(string.IsNullOrEmpty(fbError)) {
					firstNameFB = result.first_name;
					lastNameFB = result.last_name;
				} else {
					DebugManager.Log("Error getting FB me in HelpConnectOverlay");
				}
				UserManager.Instance.AddFacebookLoginAndUpdateUser(AuthenticationManager.Instance.AuthToken.FacebookToken, firstNameFB, lastNameFB, delegate(bool succeded) {
					if(succeded) {
						DebugManager.Log("Success A");
						// The handler is subscribed before the forced refresh so the resulting
						// update reaches OnUserUpdated.
						UserManager.UserUpdated += OnUserUpdated;
						UserManager.Instance.ForceRefreshCurrentUserObject();
					} else {
						DebugManager.Log("Failure A");
						NotificationManager.Instance.AddMessage(string.Empty,LanguageManager.Instance.GetString("NUDGE_FB_CONNECT_ERROR"));
						if(gameObject.activeInHierarchy)
							DisableThis(false);
					}
				});

			});
		} else {
			DebugManager.Log("Error when connecting FB, we have no FacebookToken");
			NotificationManager.Instance.AddMessage(string.Empty,LanguageManager.Instance.GetString("NUDGE_FB_CONNECT_ERROR"));
			ShowFBLoader(false);
		}
		
		// This runs right after GetMe is started, on both branches, so each subscription fires
		// this handler at most once.
		AuthenticationManager.FacebookConnectionUpdated -= OnFacebookUpdated;
	}
	
	private void OnUserUpdated() {
		// The handler unsubscribes first, so later user updates do not show the toaster or close
		// the overlay again.
		UserManager.UserUpdated -= OnUserUpdated;
		NotificationManager.Instance.AddToaster(LanguageManager.Instance.GetString("NUDGE_FB_CONNECT_CONNECTED"));	
		if(gameObject.activeInHierarchy)
			DisableThis(true);
	}
	
	private void UpdateWithFBMeSettings() {
	}
	
}
