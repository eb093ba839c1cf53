/*
 * Defines the callback signature for an attachment change, which receives only the attachment's
 * Guid.
 */
using System;

namespace SurveyToGo.Pocket.ExtraTools
{
    public delegate void AttachmentChangedHandler(Guid inAttachmentID);
}
