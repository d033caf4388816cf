/*
 * Describes the logged-in operator and its roles. The permission checks build on one another: IsSA
 * covers the SA and System roles and the built-in logins, and IsAdmin and IsUserAdmin each include
 * IsSA. SysRoleCollection is a plain IList wrapper that also accepts role IDs given as objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace drateTra
{
 /// <summary>
 /// 操作员
 /// </summary>
 public class Operator
 {
  private string _userName = string.Empty;
  private string _userID = string.Empty;
  private string _login = string.Empty;
  private SysRoleCollection _roles = new SysRoleCollection();
  
  public string UserName
  {
   set { _userName = value; }
   get { return _userName; }
  }

  public string UserID
  {
   set { _userID = value; }
   get { return _userID; }
  }

  public string Login
  {
   set { _login = value; }
   get { return _login; }
  }
  
  /// <summary>
  /// Only a getter is provided, but the collection itself can still be changed through Add, Remove
  /// and Clear.
  /// </summary>
  public SysRoleCollection Roles
  {
   get
   {
    return _roles;
   }
  }
  
  /// <summary>
  /// 是否系统内置用户sa/sys
  /// </summary>
  public bool IsSysUser
  {
   get
   {
    // The match is exact and case-sensitive, so "SA" does not count.
    switch(_login)
    {
     case "sa":
     case "sys":
      return true;
     default:
      return false;
    }
   }
  }
  
  public bool IsSA
  {
   get
   {
    // True for the SA or System role, or for the "sa" and "sys" logins, even when they hold no
    // role.
    return _roles.Contains(SysRoles.SA)||_roles.Contains(SysRoles.System)||IsSysUser;
   }
  }
  
  public bool IsAdmin
  {
   get
   {
    return IsSA || _roles.Contains(SysRoles.Admin);
   }
  }
  
  public bool IsUserAdmin
  {
   get
   {
    return _roles.Contains(SysRoles.UserAdmin)|| IsSA;
   }
  }
 }

 /// <summary>
 /// 系统角色集合
 /// </summary>
 public class SysRoleCollection : IList<SysRoles>
 {
  /// <summary>
  /// Duplicates are allowed, and the wrapper adds no checks of its own.
  /// </summary>
  private List<SysRoles> _roles = new List<SysRoles>();
  #region IList<SysRoles> 成员
  public int IndexOf(SysRoles item)
  {
   return _roles.IndexOf(item);
  }

  public void Insert(int index, SysRoles item)
  {
   _roles.Insert(index, item);
  }

  public void RemoveAt(int index)
  {
   _roles.RemoveAt(index);
  }

  public SysRoles this[int index]
  {
   get
   {
    return _roles[index];
   }
   set
   {
    _roles[index] = value;
   }
  }
  #endregion

  #region ICollection<SysRoles> 成员

  public void Add(SysRoles item)
  {
   _roles.Add(item);
  }

  public void Add(object value)
  {
   int id = 0;
   // Converts the value to text and parses it as an integer. It adds the role only when the number
   // equals a defined SysRoles value. For example, "x" or an undefined number is ignored silently.
   if(int.TryParse(Convert.ToString(value), out id))
   {
    // The cast to int[] requires SysRoles to have int as its underlying type.
    int[] arItems = (int[])Enum.GetValues(typeof(SysRoles));
    for(int i=0;i<arItems.Length;i++)
    {
     if(arItems[i]==id)
     {
      _roles.Add((SysRoles)id);
     }
    }
   }
  }

  public void Clear()
  {
   _roles.Clear();
  }

  public bool Contains(SysRoles item)
  {
   return _roles.Contains(item);
  }

  public void CopyTo(SysRoles[] array, int arrayIndex)
  {
   _roles.CopyTo(array, arrayIndex);
  }

  public int Count
  {
   get { return _roles.Count; }
  }

  public bool IsReadOnly
  {
   get { return false; }
  }

  public bool Remove(SysRoles item)
  {
   return _roles.Remove(item);
  }

  #endregion

  #region IEnumerable<SysRoles> 成员

  public IEnumerator<SysRoles> GetEnumerator()
  {
   return _roles.GetEnumerator();
  }

  #endregion

  #region IEnumerable 成员

  /// <summary>
  /// The non-generic enumerator delegates to the typed one.
  /// </summary>
  IEnumerator IEnumerable.GetEnumerator()
  {
   return GetEnumerator();
  }

  #endregion
 }
}
