/*
 * A CommunityToolkit messenger message whose value is a UserProductModel, handed unchanged to
 * ValueChangedMessage.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using MobileCommander.Maui.Models;

namespace MobileCommander.Maui.Messages;

public class AddUserProductModelMessage : ValueChangedMessage<UserProductModel>
{
    public AddUserProductModelMessage(UserProductModel value) : base(value)
    {
    }
}
