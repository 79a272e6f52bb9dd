// Popup callbacks (a button's click, a popup's close) are one delegate type, whether a caller names it
// NotificationDelegate or NotificationButton.NotificationDelegate.
global using NotificationDelegate = GalsaNia.Quatatia.Modules.Notifications.NotificationButton.NotificationDelegate;
