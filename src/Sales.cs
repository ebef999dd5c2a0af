/*
 * Shows the package object only while a sale package other than None is set.
 */
using UnityEngine;

public enum SalePackage
{
  None
}

public class Sales : MonoBehaviour
{
  public GameObject package;

  public void SetPackage(SalePackage salePackage)
  {
    package.SetActive(salePackage != SalePackage.None);
  }
}
