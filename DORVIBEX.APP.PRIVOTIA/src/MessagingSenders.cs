namespace DORVIBEX.APP.PRIVOTIA
{
    // Sender types of MessagingCenter messages; they carry no members.

    /// <summary>Sends "LaunchNowClinicAccepted" once the NowClinic disclaimer is accepted.</summary>
    public interface ILaunchNowClinic { }

    /// <summary>Sends the messages that switch the appointment tab pages.</summary>
    public interface ITabNavigation { }

    /// <summary>Sends the message that reloads the e-visits list.</summary>
    public interface IEVisitsPageRefresh { }

    /// <summary>Sends the new e-visit disclaimer's answer.</summary>
    public interface INewEVisitDisclaimer { }
}
