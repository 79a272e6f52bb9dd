/*
 * Client for the remote "social" service, with two calls: page like and screenshot upload. Each
 * method creates a WebMessage, fills it with its arguments in array order through the call object,
 * and queues it. Results arrive later through each call object's OnComplete, which is why the
 * fields are public.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json.Linq;

public class SocialService : BaseService
{
    public UpJsonCall<JToken> likeFacebookPage;

    public UpJsonCall<JToken> uploadFacebookScreenshot;

    public SocialService(IRemoteServices remoting) : base(remoting, "social")
    {
        this.uploadFacebookScreenshot = new UpJsonCall<JToken>(this, "uploadFacebookScreenshot");
        this.likeFacebookPage = new UpJsonCall<JToken>(this, "likeFacebookPage");
    }

    public void LikeFacebookPage(string token)
    {
        WebMessage webMessage = this.RemoteServices.CreateMessage();
        this.likeFacebookPage.PrepareMessage(webMessage, new object[]
		{
			token
		});
        base.RemoteServices.QueueMessage(this.likeFacebookPage, webMessage);
    }

    public void UploadFacebookScreenshot(string token, string data, string msg, string hash)
    {
        WebMessage webMessage = this.RemoteServices.CreateMessage();
        this.uploadFacebookScreenshot.PrepareMessage(webMessage, new object[]
		{
			token,
			data,
			msg,
			hash
		});
        base.RemoteServices.QueueMessage(this.uploadFacebookScreenshot, webMessage);
    }
}
