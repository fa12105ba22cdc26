/*
 * Declares lookups that a listing source answers by field name: one string per name, or an untyped
 * ArrayList of category choices.
 */
using System;
using System.Collections.Generic;


namespace CalteLix
{
    public interface InterfaceDataValues
    {
        String ValueForName(String Name);
        System.Collections.ArrayList CategoryChoiceForName(String Name);
        List<String> Keywords();
        Boolean AddCategory(System.Collections.ArrayList CatNames, System.Collections.ArrayList ExistingCategories);
    }
}
