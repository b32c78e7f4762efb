using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.LocalNotifications {
}
