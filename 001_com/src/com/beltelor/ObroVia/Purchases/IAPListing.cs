/*
 * Holds the title and description a store shows for one purchase, edited in the inspector.
 * OnValidate shortens the title to 55 characters and the description to 80, the help items report
 * those same limits, and validate complains only about a blank title.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components.Validation;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Purchases {
  [AdvancedInspector]
  [Serializable]
  public class IAPListing : IMB_OnValidate {
    const int 
        MAX_LENGTH_TITLE = 55
      , MAX_LENGTH_DESCRIPTION = 80
      ;

    #region Form
    [Help("titleHelp")]
    public string title = "";

    [Help("descriptionHelp")]
    public string description = "";

    HelpItem titleHelp =>
      FieldValidations.strHelp(() => title, MAX_LENGTH_TITLE, true);
    HelpItem descriptionHelp =>
      FieldValidations.strHelp(() => description, MAX_LENGTH_DESCRIPTION, false);
    #endregion

    public override string ToString() => $"{nameof(IAPListing)}[" +
      $"{nameof(title)}: {title}, " +
      $"{nameof(description)}: {description}" +
    "]";

    #region Inspector events
    /// <summary>
    /// Inspector button that logs the current title.
    /// </summary>
    [Inspect, UsedImplicitly]
    void inspectorPrintTitleToConsole() => Log.d.info(title);
    #endregion

    #region Inspector validations
    /// <summary>
    /// Runs on every inspector edit, so text pasted past a limit is shortened right away.
    /// </summary>
    public void OnValidate() {
      title = title.trimTo(MAX_LENGTH_TITLE, trimRight: false);
      description = description.trimTo(MAX_LENGTH_DESCRIPTION, trimRight: false);
    }

    /// <summary>
    /// A title made only of whitespace counts as empty because it is trimmed first. The description
    /// is never checked here.
    /// </summary>
    public IEnumerable<string> validate =>
      (title.Trim().isEmpty().opt($"{nameof(title)} can't be empty"))
      .asEnum();
    #endregion
  }
}
