/*
 * Holds one social profile; the constructor replaces nulls in every field except Id with empty
 * strings.
 */
using UnityEngine;

public class SocialUserInfo
{
    public string Id;
    public string PhotoBig;
    public string PhotoSmall;
    public string FirstName;
    public string LastName;

    public string GetActualPhoto
    {
        get
        {
            // Falls back to the big photo only when the small one is empty.
            if (!string.IsNullOrEmpty(PhotoSmall))
                return PhotoSmall;

            return PhotoBig;
        }
    }

    public string Name
    {
        // A missing last name leaves a trailing space.
        get { return FirstName + " " + LastName; }
    }

    public SocialUserInfo(string id, string photoBig, string photoSmall, string firstName, string lastName)
    {
        Id = id;
        PhotoBig = photoBig ?? "";
        PhotoSmall = photoSmall ?? "";
        FirstName = firstName ?? "";
        LastName = lastName ?? "";
    }

    public override string ToString()
    {
        return "Id:" + Id + ";FirstName:" + FirstName + ";LastName:" + LastName + ";PhotoBig:" + PhotoBig + ";PhotoSmall:" + PhotoSmall;
    }

    public static SocialUserInfo EmptyPlayerProfile
    {
        // Creates a new placeholder on each call, named with the translated player text.
        get { return new SocialUserInfo("", "", "", Translator.Translate("player"), ""); }
    }
}
