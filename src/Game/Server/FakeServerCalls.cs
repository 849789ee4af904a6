/*
 * Implements IServerCall locally, answering after a timer instead of contacting a server. Each
 * Execute creates a timer, and when its Elapsed event fires the field is cleared and the delegate
 * receives a result decided by comparing the inputs with fixed values. Cancel destroys a timer
 * that has not fired yet, and does nothing once it has.
 */
using UnityEngine;
using Game.User;
using Game.Timers;

namespace Game.Server
{
  public class FakeServerLogin : IServerCall
  {
    public FakeServerLogin(string email, string password)
    {
      this.email = email;
      this.password = password;
    }
    public void Execute(ServerCallDelegate serverCallDelegate)
    {
      timer = TimerManager.CreateTimer(3f, 1);
      timer.Elapsed += (object sender, TimerArgs e) =>
      {
        // The timer is cleared before the delegate runs, so a Cancel from inside the delegate
        // finds nothing to destroy.
        timer = null;
        // This succeeds only for one fixed email and password pair, giving a profile with score
        // 1000 and a started game. Anything else reports InvalidLogin with no data.
        if (this.email == "player@test.example" && this.password == "PASSWORD_PLACEHOLDER")
        {
          serverCallDelegate(true, ServerError.NoError, GenerateResponseData());
        }
        else
        {
          serverCallDelegate(false, ServerError.InvalidLogin, null);
        }
      };
      timer.Start();
    }
    public void Cancel()
    {
      if (timer != null)
      {
        timer.Destroy();
        timer = null;
      }
    }
    private ResponseData GenerateResponseData()
    {
      ResponseData responseData = new ResponseData();
      // The profile takes the email given to the constructor and a fixed token string.
      responseData.UserProfile = new UserProfile(email, "FakeServerToken");
      responseData.UserProfile.Score = 1000;
      responseData.UserProfile.GameStarted = true;
      return responseData;
    }
    private string email = null;
    private string password = null;
    private Timer timer = null;
  } // class FakeServerLogin

  public class FakeServerRegister : IServerCall
  {
    public FakeServerRegister(string email, string password)
    {
      this.email = email;
      this.password = password;
    }
    public void Execute(ServerCallDelegate serverCallDelegate)
    {
      timer = TimerManager.CreateTimer(3f, 1);
      timer.Elapsed += (object sender, TimerArgs e) =>
      {
        timer = null;
        // Registration succeeds for the same fixed pair only, and every other pair is answered
        // with UserExists.
        if (this.email == "player@test.example" && this.password == "PASSWORD_PLACEHOLDER")
        {
          serverCallDelegate(true, ServerError.NoError, GenerateResponseData());
        }
        else
        {
          serverCallDelegate(false, ServerError.UserExists, null);
        }
      };
      timer.Start();
    }
    public void Cancel()
    {
      if (timer != null)
      {
        timer.Destroy();
        timer = null;
      }
    }
    private ResponseData GenerateResponseData()
    {
      ResponseData responseData = new ResponseData();
      responseData.UserProfile = new UserProfile(email, "FakeServerToken");
      // A registered profile starts at score 0; GameStarted is not set here.
      responseData.UserProfile.Score = 0;
      return responseData;
    }
    private string email = null;
    private string password = null;
    private Timer timer = null;
  } // class FakeServerRegister

  public class FakeServerResetPassword : IServerCall
  {
    public FakeServerResetPassword(string email)
    {
      this.email = email;
    }
    public void Execute(ServerCallDelegate serverCallDelegate)
    {
      timer = TimerManager.CreateTimer(3f, 1);
      timer.Elapsed += (object sender, TimerArgs e) =>
      {
        timer = null;
        // Only the email is compared. A match succeeds with no response data; anything else gets
        // EmailNotFound.
        if (this.email == "player@test.example")
        {
          serverCallDelegate(true, ServerError.NoError, null);
        }
        else
        {
          serverCallDelegate(false, ServerError.EmailNotFound, null);
        }
      };
      timer.Start();
    }
    public void Cancel()
    {
      if (timer != null)
      {
        timer.Destroy();
        timer = null;
      }
    }
    private string email = null;
    private Timer timer = null;
  } // class FakeServerResetPassword

  public class FakeServerUpdateProfile : IServerCall
  {
    /// <summary>
    /// The profile argument is ignored, and Execute reports success with no data whenever the timer
    /// fires.
    /// </summary>
    public FakeServerUpdateProfile(UserProfile profile)
    {
    }
    public void Execute(ServerCallDelegate serverCallDelegate)
    {
      timer = TimerManager.CreateTimer(3f, 1);
      timer.Elapsed += (object sender, TimerArgs e) =>
      {
        timer = null;
        serverCallDelegate(true, ServerError.NoError, null);
      };
      timer.Start();
    }
    public void Cancel()
    {
      if (timer != null)
      {
        timer.Destroy();
        timer = null;
      }
    }
    private Timer timer = null;
  } // class FakeServerUpdateProfile

}
