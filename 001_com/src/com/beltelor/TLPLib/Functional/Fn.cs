// The function delegates live in the global namespace: files name them with no using line at all,
// with or without `using System;` (also inside a namespace block), so every file sees the same ones.
public delegate R Fn<out R>();
public delegate R Fn<in A, out R>(A a);
public delegate R Fn<in A, in B, out R>(A a, B b);
public delegate R Fn<in A, in B, in C, out R>(A a, B b, C c);
public delegate R Fn<in A, in B, in C, in D, out R>(A a, B b, C c, D d);

public delegate void Act<in A>(A a);
public delegate void Act<in A, in B>(A a, B b);
